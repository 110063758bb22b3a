using UnityEngine;

/// <summary>
/// Hands out the ids that PersistantObjects are saved under, one after another.
/// </summary>
public class ObjectIDGenerator : MonoBehaviour
{
    public static ObjectIDGenerator instance;
    public int NextID;

    void Awake()
    {
        instance = this;
    }

    public int getNextID()
    {
        return NextID++;
    }
}
