/*
 * Debug readout that writes one device sensor value, chosen by type, to a Text every frame,
 * rounded to one decimal. Each value is a component of a normalized vector, so it lies between -1
 * and 1 and shows the vector's direction rather than its size.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputHelper : MonoBehaviour
{
    public enum InputType
    {
        RotationRateX,
        RotationRateY,
        RotationRateZ,

        AccelerationX,
        AccelerationY,
        AccelerationZ,
        UserAccelerationX,
        UserAccelerationY,
        UserAccelerationZ
    }

    public InputType type;

    public Text text;
    private float timePassed;

    private void Update()
    {
        switch(type)
        {
            // The Acceleration cases show the gyro gravity direction, the RotationRate cases the
            // gyro userAcceleration direction, and the UserAcceleration cases Input.acceleration.
            case InputType.AccelerationX:
                // Gravity straight down along -Y normalizes to (0, -1, 0), so AccelerationY shows
                // -1.
                text.text = System.Math.Round(Input.gyro.gravity.normalized.x, 1) + "";
                break;
            case InputType.AccelerationY:
                text.text = System.Math.Round(Input.gyro.gravity.normalized.y, 1) + "";
                break;
            case InputType.AccelerationZ:
                text.text = System.Math.Round(Input.gyro.gravity.normalized.z, 1) + "";
                break;
            case InputType.RotationRateX:
                text.text = System.Math.Round(Input.gyro.userAcceleration.normalized.x, 1) + "";
                break;
            case InputType.RotationRateY:
                text.text = System.Math.Round(Input.gyro.userAcceleration.normalized.y, 1) + "";
                break;
            case InputType.RotationRateZ:
                text.text = System.Math.Round(Input.gyro.userAcceleration.normalized.z, 1) + "";
                break;
            case InputType.UserAccelerationX:
                text.text = System.Math.Round(Input.acceleration.normalized.x, 1) + "";
                break;
            case InputType.UserAccelerationY:
                text.text = System.Math.Round(Input.acceleration.normalized.y, 1) + "";
                break;
            case InputType.UserAccelerationZ:
                text.text = System.Math.Round(Input.acceleration.normalized.z, 1) + "";
                break;
            default:
                break;
        }
    }
}
