using UnityEngine;

/// <summary>
/// A vehicle's entry zone. EnterableVehicle is the one the local player stands at.
/// </summary>
public class VehicleEnter : MonoBehaviour
{
    public static VehicleEnter EnterableVehicle;
}
