/*
 * Checks object mechanics in levels 1 and 3 by sending host drag, contact, trigger and spin
 * commands and reading component state. Rollers and ropes are joined with the ControlConnect
 * handle. A connection shows in GetConnectedObjectID and in chain links, the Breakable children,
 * whose bodies are static while editing and dynamic in play. Contacts before ButtonPlay are
 * expected to do nothing. Stop rebuilds objects, so tests fetch them again by id afterwards.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 3 and 5: belts and ropes connected by the handle, and each object's mechanics on contacts
/// reported through the host's lines.
/// </summary>
public class ObjectTests
{
    /// <summary>
    /// Host.Find takes an id or a child path such as "scissors/Handle".
    /// </summary>
    private static T Placed<T>(string id) where T : BaseObject
    {
        return Host.Find(id).GetComponent<T>();
    }

    /// <summary>
    /// Gives false when there are no links, so an object without a chain cannot pass by default.
    /// </summary>
    private static bool AllLinks(BaseObject obj, RigidbodyType2D type)
    {
        var links = obj.GetComponentsInChildren<Breakable>();
        return links.Length > 0 && links.All(l => l.GetComponent<Rigidbody2D>().bodyType == type);
    }

    private static void Level(int level)
    {
        TestGame.Start("GameScene", level);
        Host.Execute("click ButtonOk");
    }

    [Fact]
    public void ConnectHandleBuildsBeltsAndRopesKeptThroughLevelFilePlayAndStop()
    {
        Level(3);
        // Level 3's file already connects the hamster to the cooler and the balloon to the anchor.
        Assert.Equal("cooler", Placed<HamsterObject>("hamster").GetConnectedObjectID());
        Assert.Equal("anchor", Placed<BalloonObject>("balloon").GetConnectedObjectID());
        Host.Execute("drag RollerToolbox(Clone) 6 -4");
        var roller = Object.FindObjectsOfType<RollerObject>().Last();
        // Dragging the handle to (-2, -2) connects the new roller to the cooler.
        Host.Execute("drag ControlConnect -2 -2");
        Assert.Equal("cooler", roller.GetConnectedObjectID());
        Assert.Contains(roller.ObjectID + " RollerObject (6, -4) rot 0 active -> cooler", TestGame.Screen());
        // The belt is built from 8 links and drawn with a 17-point line.
        Assert.Equal(8, roller.Container.GetComponentsInChildren<Breakable>().Length);
        var line = roller.GetComponentInChildren<LineRenderer>();
        Assert.True(line.enabled);
        Assert.Equal(17, line.positionCount);

        // Dropping the handle at (8, 4) clears the connection and removes every link.
        Host.Execute("drag ControlConnect 8 4");
        Assert.Null(roller.GetConnectedObjectID());
        Assert.Empty(roller.GetComponentsInChildren<Breakable>());

        Host.Execute("drag ControlConnect -2 -2");
        Host.Execute("drag RopeObjectToolbox(Clone) 6 4");
        var rope = Object.FindObjectsOfType<RopeConnectableObject>().Last();
        Host.Execute("drag ControlConnect 3 2");
        Assert.Equal("balloon", rope.GetConnectedObjectID());
        // While editing, the rope is drawn as a straight two-point line.
        Assert.Equal(2, rope.GetComponentInChildren<LineRenderer>().positionCount);

        Host.Execute("click ButtonPlay");
        Assert.True(AllLinks(roller, RigidbodyType2D.Dynamic));
        Assert.True(AllLinks(rope, RigidbodyType2D.Dynamic));
        // Play builds the rope's chain, here with more than 20 links.
        Assert.True(rope.GetComponentsInChildren<Breakable>().Length > 20);

        Host.Execute("click ButtonStop");
        // Stop replaced the object, so it is looked up again; its connection is kept and its links
        // are static again.
        roller = Placed<RollerObject>(roller.ObjectID);
        Assert.Equal("cooler", roller.GetConnectedObjectID());
        Assert.True(AllLinks(roller, RigidbodyType2D.Static));
        Assert.Equal("balloon", Placed<RopeConnectableObject>(rope.ObjectID).GetConnectedObjectID());

        // A rope end next to the balloon's connector, and a loop of three belts.
        Host.Execute("drag " + rope.ObjectID + " 3 1.45");
        Host.Execute("drag " + roller.ObjectID + " 6 -4");
        Host.Execute("drag ControlConnect -6 -2");
        Placed<CoolerObject>("cooler").Connect(roller);
        Host.Execute("click ButtonPlay");
        // With the rope end near the balloon's connector, play builds a chain of only 2 links.
        Assert.Equal(2, Placed<RopeConnectableObject>(rope.ObjectID).GetComponentsInChildren<Breakable>().Length);
        // Closing the belt loop leaves the roller's own body dynamic in play.
        Assert.Equal(RigidbodyType2D.Dynamic, roller.ObjectRigibody.bodyType);
    }

    [Fact]
    public void FlaskBreaksIntoPartsOncePerRunAndTheBallSoundsByItsSpeed()
    {
        Level(1);
        var flask = Placed<FlaskObject>("bonus");
        Host.Execute("contact ball bonus");
        // Before Play the flask ignores the contact.
        Assert.False(flask.IsMechanicActivated);

        Host.Execute("click ButtonPlay");
        int raised = 0;
        flask.OnMechanicActivate = () => raised++;
        Host.Execute("contact ball bonus 1.5");
        // A contact at speed 1.5 sets the ball's sound volume to 0.25.
        Assert.Equal(0.25f, Placed<BallObject>("ball").GetComponent<AudioSource>().volume, 3);
        Host.Execute("contact ball bonus");
        Assert.True(flask.IsMechanicActivated);
        Assert.All(flask.Parts, p => Assert.Equal(RigidbodyType2D.Dynamic, p.bodyType));
        // The handler set after Play is called once, and the flask's parts turn dynamic.
        Assert.Equal(1, raised);

        Host.Execute("click ButtonStop");
        flask = Placed<FlaskObject>("bonus");
        // Stop restores the parts as kinematic, and the next run breaks the flask again.
        Assert.All(flask.Parts, p => Assert.Equal(RigidbodyType2D.Kinematic, p.bodyType));
        Host.Execute("click ButtonPlay");
        Host.Execute("contact ball bonus");
        Assert.True(flask.IsMechanicActivated);

        // Resting on a kinematic roller leaves the flask whole and solid.
        Level(3);
        Host.Execute("click ButtonPlay");
        Host.Execute("contact goal roller");
        // Level 3's goal is a flask that keeps its solid collider.
        Assert.False(Placed<FlaskObject>("goal").GetComponent<Collider2D>().isTrigger);
    }

    [Fact]
    public void ScissorsCloseOnHandleFromActivateLayerBladePopsBalloonsAndClosedCutsRope()
    {
        Level(3);
        var scissors = Placed<ScissorsObject>("scissors");
        var balloon = Placed<BalloonObject>("balloon");
        Host.Execute("contact scissors/Handle ball");
        Host.Execute("click ButtonPlay");
        // The handle ignores contacts before Play and from the cooler, so the knife stays at 0
        // degrees.
        Host.Execute("contact scissors/Handle cooler");
        Assert.Equal(0f, scissors.Knife1.transform.localEulerAngles.z);

        var link = Host.Find("balloon/LineChain12").GetComponent<Breakable>();
        Host.Execute("contact scissors/Blade balloon/LineChain12");
        // An open blade does not cut the chain.
        Assert.False(link.Broken);
        Host.Contact(Host.Find("scissors/Blade"), balloon.gameObject, false);
        // Right after the blade touches the balloon, its gravity scale is still the lifting -1.5.
        Assert.Equal(-1.5f, balloon.GetComponent<Rigidbody2D>().gravityScale);
        Host.Run(0.3f);
        Assert.True(balloon.IsExploded);
        // After 0.3 s the balloon is exploded: gravity 1, and its collider and sprite are off.
        Assert.Equal(1f, balloon.GetComponent<Rigidbody2D>().gravityScale);
        Assert.False(balloon.GetComponent<PolygonCollider2D>().enabled);
        Assert.False(balloon.GetComponent<SpriteRenderer>().enabled);

        Host.Execute("contact scissors/Handle ball");
        // The ball on the handle closes the scissors to about 23 to 24 degrees.
        Assert.InRange(scissors.Knife1.transform.localEulerAngles.z, 23f, 24f);
        Host.Execute("contact scissors/Blade balloon/LineChain2");
        Assert.False(Host.Find("balloon/LineChain2").GetComponent<Breakable>().Broken);
        Host.Execute("contact scissors/Blade balloon/LineChain12");
        // The closed blade leaves LineChain2 whole but cuts LineChain12 and disables its hinge.
        Assert.True(link.Broken);
        Assert.False(link.GetComponent<HingeJoint2D>().enabled);
        var pieces = balloon.GetComponentsInChildren<LineRenderer>().Where(l => l.name == "Line Renderer").Select(l => l.positionCount);
        // The cut rope is drawn as two lines, of 11 and 20 points.
        Assert.Equal(new[] { 11, 20 }, pieces);
    }

    [Fact]
    public void FurClosesOnAnEdgeHitAndPuffsForASecond()
    {
        Level(3);
        var fur = Placed<FurObject>("fur");
        Host.Execute("contact fur/FurTopEdge ball");
        Host.Execute("click ButtonPlay");
        // The top-edge hit before Play starts nothing, and Play leaves the wind off.
        Assert.False(fur.WindEffector.activeSelf);

        Host.Execute("contact fur/FurBottomEdge ball");
        Assert.True(fur.WindEffector.activeSelf);
        // A bottom-edge hit turns on the wind and its particles; both are off again after 0.6 s.
        Assert.True(fur.WindParticles.isPlaying);
        Host.Run(0.6f);
        Assert.False(fur.WindEffector.activeSelf);
        Host.Execute("contact fur/FurTopEdge ball");
        // The top edge does not restart the wind, and the bottom edge settles at about 12 degrees.
        Assert.False(fur.WindEffector.activeSelf);
        Host.Run(2f);
        Assert.InRange(fur.BottomEdge.transform.localEulerAngles.z, 12f, 12.2f);
    }

    [Fact]
    public void HamsterStartsOnATriggerButNotFromLayer8AndCoolerBlowsWhileItsRollerSpins()
    {
        Level(3);
        var hamster = Placed<HamsterObject>("hamster");
        var cooler = Placed<CoolerObject>("cooler");
        var wind = cooler.GetComponent<AreaEffector2D>();
        Host.Execute("spin cooler/Roller 60");
        // A spin before Play does not enable the wind.
        Assert.False(wind.enabled);

        Host.Execute("click ButtonPlay");
        Assert.Equal(RigidbodyType2D.Dynamic, cooler.Roller.GetComponent<Rigidbody2D>().bodyType);
        // A contact with the hamster's own chain link does not start the wheel motor.
        Host.Contact(hamster.gameObject, hamster.GetComponentInChildren<Breakable>().gameObject, true);
        var motor = hamster.HumsterWheel.GetComponent<HingeJoint2D>();
        Assert.False(motor.useMotor);
        Host.Execute("trigger hamster ball");
        // The ball's trigger starts the motor and the hamster's animator.
        Assert.True(motor.useMotor);
        Assert.True(hamster.Humster.GetComponent<Animator>().enabled);

        Host.Execute("spin cooler/Roller 60");
        Assert.True(wind.enabled);
        // A spin of 60 enables the wind at force 2 with the forward particles. A spin of 10 turns
        // both off. A spin of -60 reverses the force to -2 with the backward particles.
        Assert.Equal(2f, wind.forceMagnitude);
        Assert.True(cooler.WindParticlesForward.isPlaying);
        Host.Execute("spin cooler/Roller 10");
        Assert.False(wind.enabled);
        Assert.False(cooler.WindParticlesForward.isPlaying);
        Host.Execute("spin cooler/Roller -60");
        Assert.Equal(-2f, wind.forceMagnitude);
        Assert.True(cooler.WindParticlesBackward.isPlaying);
    }
}
