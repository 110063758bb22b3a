/// <summary>
/// The lines of one conversation, shown in order by DialogueHandler.
/// </summary>
[System.Serializable]
public class DialogueTree
{
    public string[] Lines;
}
