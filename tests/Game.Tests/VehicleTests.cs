/*
 * Drives a match scene step by step and checks that a cart's horse animation, sound, damage
 * trigger, drag, steering wheel and hit effects follow its velocity and rider, and that an entry
 * zone reacts only to the local player.
 */
using CoverShooter;
using UnityEngine;
using Xunit;

public class VehicleTests : SceneTest
{
    [Fact]
    public void HorseCartFollowsItsSpeedItsRiderAndItsWheel()
    {
        StartMatch(4);
        SynchronizeVehicle cart = Find<SynchronizeVehicle>();
        Rigidbody body = cart.GetComponent<Rigidbody>();
        Animator horse = Get<Animator>(cart, "HorseAnimator");
        AudioSource audio = cart.GetComponent<AudioSource>();
        GameObject trigger = Get<GameObject>(cart, "DamageTrigger");

        cart.SetUser(null);
        // With no rider the body has the higher angular drag, and setting the local player as
        // rider lowers it to the value checked below.
        Assert.Equal(1.5f, body.angularDrag);
        body.velocity = new Vector3(0, 0, 10);
        cart.transform.position += new Vector3(0, 0, 0.5f);
        Engine.Step();
        Assert.Equal(1.5f, horse.floats["RunSpeed"], 3);
        Assert.Equal(1.5f, audio.volume, 3);
        Assert.Equal(2.2f, audio.pitch, 3);
        Assert.True(trigger.activeSelf);
        body.velocity = new Vector3(0, 0, -10);
        Engine.Step();
        // Reversing the velocity switches the damage trigger off and lowers the pitch, while the
        // volume stays the same.
        Assert.False(trigger.activeSelf);
        Assert.Equal(1.5f, audio.volume, 3);
        Assert.Equal(0.7f, audio.pitch, 3);

        cart.SetUser(CharacterMotor.myPlayer);
        Assert.Equal(0.05f, body.angularDrag);
        Engine.Step();
        // The cart is still moving backwards, so the run speed is negative once the local player
        // rides.
        Assert.Equal(-1.5f, horse.floats["RunSpeed"], 3);

        cart.SetUser(IngameManager.instance.CharacterMotors.Find(m => m.isBot));
        cart.transform.position += new Vector3(0, 0, 0.4f);
        Engine.Step();
        Assert.Equal(5 * 0.15f, horse.floats["RunSpeed"], 3);

        cart.SetDirection(0.5f);
        Assert.Equal(16.937f, Get<Transform>(cart, "SteeringWheel").localEulerAngles.y, 2);
        cart.OnHitPhoton(new Vector3(1, 2, 0), 10, 1, null);
        Transform pool = Find<Pool>().transform;
        // The hit effect is placed under the pool, offset from the cart by the hit point that was
        // passed in.
        Assert.Equal(cart.transform.position + new Vector3(1, 2, 0), pool.GetChild(0).position);
        cart.OnHitPhoton(Vector3.zero, 10, 1, null);
        Engine.Run(1.1f);
        cart.OnHitPhoton(Vector3.zero, 10, 1, null);
        // The count includes the pool's own transform, so three means two effects, and one of the
        // three hits added nothing.
        Assert.Equal(3, pool.gameObject.GetComponentsInChildren<Transform>(true).Length);
    }

    [Fact]
    public void EnterZoneOffersItsVehicleToTheLocalRiderOnly()
    {
        StartMatch(4);
        VehicleEnter zone = Find<VehicleEnter>();
        Collider me = CharacterMotor.myPlayer.GetComponent<Collider>();
        Collider bot = IngameManager.instance.CharacterMotors.Find(m => m.isBot).GetComponent<Collider>();
        zone.SendMessage("OnTriggerEnter", me);
        Assert.Same(zone, VehicleEnter.EnterableVehicle);
        // A bot leaving does not clear the offer; only the local player's exit clears it, and a
        // bot entering sets nothing.
        zone.SendMessage("OnTriggerExit", bot);
        Assert.Same(zone, VehicleEnter.EnterableVehicle);
        zone.SendMessage("OnTriggerExit", me);
        Assert.Null(VehicleEnter.EnterableVehicle);
        zone.SendMessage("OnTriggerEnter", bot);
        Assert.Null(VehicleEnter.EnterableVehicle);
    }
}
