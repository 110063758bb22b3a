/*
 * Ties a scene object to a per-level ID so its removal is remembered. In play mode, Awake destroys
 * the object if the current level's data lists its ID as destroyed. Destruction records the ID
 * unless rooms are switching. SurvivalModeOnly limits the destroyed checks to survival mode, and
 * flags are stored in GameManager under ID.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class PersistantObject : MonoBehaviour
{
    public bool SurvivalModeOnly;
    public int ID = -2;


    // Use this for initialization
    void Awake()
    {
        // ExecuteInEditMode runs Awake in the editor too, so this check keeps objects from being
        // destroyed while editing.
        if (Application.isPlaying)
        {
            if (!SurvivalModeOnly || GameManager.SurvivalMode)
            {
                if (GameManager.LevelData[GameManager.GetCurrentLevel()].CheckDestroyed(ID))
                {
                    Destroy(this.gameObject);
                    return;
                }

            }
        }

    }
    public bool CheckDestroyed()
    {
        if (!SurvivalModeOnly || GameManager.SurvivalMode)
        {
            if (GameManager.LevelData[GameManager.GetCurrentLevel()].CheckDestroyed(ID))
            {
                return true;

            }

        }
        return false;
    }
    // Update is called once per frame
    void Update()
    {


    }
    public int GetID()
    {
        // Returns a fresh ID from the generator without changing ID.
        return ObjectIDGenerator.instance.getNextID();
    }
    public void SetFlag(int index, bool f)
    {
        GameManager.SetFlag(ID, index, f);
    }
    public FLAGSTATE GetFlag(int index)
    {
        return GameManager.GetFlag(ID, index);
    }
    void Destruction()
    {
        if (Application.isPlaying)
        {
            if (!GameManager.SwitchingRooms)
            {
                LevelManager.SetDestroyed(ID);
            }
        }
    }
    public void PersistantObjectDestruction()
    {
        Destruction();
    }
}
