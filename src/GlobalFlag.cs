/// <summary>
/// The story flags GameManager keeps across levels. The scripts name none of them; switches,
/// doors and bridges pick theirs in the inspector, and they are kept and saved by number.
/// </summary>
public enum GlobalFlag
{
}
