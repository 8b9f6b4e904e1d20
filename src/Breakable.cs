using UnityEngine;

/// <summary>
/// A link of a belt or rope that a closed scissors blade can cut. PhysicConnection sets Connection
/// and disables the links near the ends, which then hold.
/// </summary>
public class Breakable : MonoBehaviour
{
    public PhysicConnection Connection;

    public bool Broken { get; private set; }

    /// <summary>
    /// The link gives way: its joint lets go and the connection's line is drawn in pieces.
    /// </summary>
    public void Break()
    {
        if (!enabled || Broken)
            return;
        Broken = true;
        GetComponent<HingeJoint2D>().enabled = false;
        Connection.SplitRenderer();
    }
}
