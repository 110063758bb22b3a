using UnityEngine;

/// <summary>
/// Shows a DialogueTree one line at a time; the Select button moves on, and GameManager.InDialogue
/// holds until the last line is passed.
/// </summary>
public class DialogueHandler : MonoBehaviour
{
    public static DialogueHandler Instance;
    public string CurrentText = string.Empty;
    private DialogueTree tree;
    private int line;
    Rewired.Player p;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        p = Rewired.ReInput.players.GetPlayer(0);
    }

    public void StartDialogue(DialogueTree Tree)
    {
        tree = Tree;
        line = 0;
        GameManager.InDialogue = true;
    }

    void Update()
    {
        if (tree == null)
        {
            return;
        }
        if (p.GetButtonDown(CreditsScreen.DialogueSelect))
        {
            line++;
        }
        if (line < tree.Lines.Length)
        {
            CurrentText = tree.Lines[line];
        }
        else
        {
            tree = null;
            CurrentText = string.Empty;
            GameManager.InDialogue = false;
        }
    }
}
