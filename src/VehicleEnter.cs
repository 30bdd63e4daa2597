using UnityEngine;
using CoverShooter;

/// <summary>
/// A vehicle's entry zone. EnterableVehicle is the one the local player stands at.
/// </summary>
public class VehicleEnter : MonoBehaviour
{
    public static VehicleEnter EnterableVehicle;

    void OnTriggerEnter(Collider other)
    {
        if (other.transform == CharacterMotor.myPlayerT) EnterableVehicle = this;
    }

    void OnTriggerExit(Collider other)
    {
        if (other.transform == CharacterMotor.myPlayerT) EnterableVehicle = null;
    }
}
