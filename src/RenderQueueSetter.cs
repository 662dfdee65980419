using UnityEngine;

//class used to set queues from all the materials in a project (shared).
//this must be attached to a game object from the first scene to start up,
//because once all the queues are set, an attempt to destroy itself will be made.
public class RenderQueueSetter : MonoBehaviour
{
    public QueueGroup[] queueGroups;
	
    /// <summary>
    /// Static, so only the first setter to wake writes queues; later copies only remove themselves.
    /// </summary>
    private static bool queuesSet = false;
	
    void Awake ()
    {
        //if queues already set, do nothing and just destroy this component
        if(queuesSet)
        {
            Destroy(this);
        }else{
            //set all the queues and destroy this component
            for(int i = 0; i < queueGroups.Length; i++)
            {
                QueueGroup queueGroup = queueGroups[i];
                for(int j = 0; j < queueGroup.materials.Length; j++)
                {
                    if(queueGroup.materials[j] != null)
                    {
                        // This writes to shared material assets, so every object using them gets
                        // the queue; empty slots are skipped.
                        queueGroup.materials[j].renderQueue = queueGroup.queue;
                    }
                }
            }
            
            queuesSet = true;
            Destroy(this);
        }
    }
    
    [System.Serializable]
    public class QueueGroup
    {
        public int queue;
        public Material[] materials;
    }
}
