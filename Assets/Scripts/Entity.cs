/*
 * Networked component base class. It passes Awake and LocalUpdate on to the parent class.
 */
using UnityEngine;

[System.Serializable]
public class Entity : NetworkedComponent
{
    protected bool bDestroy = false;

    public override void Awake()
    {
        base.Awake( );
    }

    public override void LocalUpdate()
    {
        base.LocalUpdate( );
    }
}
