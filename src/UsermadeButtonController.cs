using UnityEngine;

/*
     Apply these info to :  Button of UserMAdeLevel, Not the panel
     */

public class UsermadeButtonController : MonoBehaviour
{
    public int mapID;

    
    private void Awake()
    {
        // The button is kept only in the map whose id matches; otherwise it is removed on Awake.
        if( GameGlobalEnviroment.mapID == mapID)
        {
            return;
        }
        Destroy(this.gameObject);
    }
    

}
