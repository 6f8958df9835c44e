using UnityEngine;

/// <summary>
/// Base for terrain components that react to ground enter and exit with a PlatformCtrl. Reset is
/// optional and empty by default.
/// </summary>
public abstract class Terr : MonoBehaviour
{      
    public abstract void OnGroundEnter (PlatformCtrl controller);
    public abstract void OnGroundExit (PlatformCtrl controller);
    
    public virtual void Reset () {}
}
