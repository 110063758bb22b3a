using UnityEngine;

public class DialogueTrigger : MonoBehaviour {

    public DialogueTree Tree;//the tree of dialogue to run at the start

    public bool StartMonster;
    public Transform NextDialogue;

    public bool OnStart = true;
    public float Delay = 0.5f;

	// Use this for initialization
	void Start () 
    {

	}

	// Update is called once per frame
	void Update () 
    {
        // Starts after Delay seconds, then destroys itself so it runs only once.
        if (OnStart)
        {
            if (Delay > 0)
            {
                Delay -= Time.deltaTime;
            }
            else
            {
                DialogueHandler.Instance.StartDialogue(Tree);
                if (NextDialogue != null)
                    Instantiate(NextDialogue);
                Destroy(gameObject);
            }
        }
	}

    /// <summary>
    /// Any collider entering starts the dialogue, with no tag check.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (OnStart == false)
        {
            DialogueHandler.Instance.StartDialogue(Tree);
            Destroy(gameObject);
        }
    }
}
