/*
 * Flies a free camera from player 0's controller; Update is called once per frame with the camera
 * to move. Holding the right bumper turns the left stick into a field-of-view zoom. Otherwise the
 * left stick and d-pad translate the camera in its local space, and the right stick and d-pad
 * left/right rotate it. Translation and rotation velocities persist between frames and fade out
 * when input stops, so Init must be called before the first Update to zero them.
 */
using UnityEngine;

public class DORNEMEXBlimpCamera
{
    /// <summary>
    /// Passes the magnitude of f through DORNEMEXMath.Map with the bounds 0.2, 1.0, 0.0 and 1.0,
    /// then restores the sign of f, so the stick's direction survives the adjustment.
    /// </summary>
    static float deadspot_adjust(float f)
    {
        return
                DORNEMEXMath.SignOf(f) *
                DORNEMEXMath.Map(
                    0.2f,
                    1.0f,
                    0.0f,
                    1.0f,
                    DORNEMEXMath.Abs(f)
                        )
                ;
    }

    Vector3 m_v,
            m_rot_v;

    public void Init()
    {
        m_v =
        m_rot_v =
                Vector3.zero
                ;
    }

    public void Update(Camera dst)
    {
        Rigidbody rb =
                dst.GetComponent<Rigidbody>()
                ;
        // Any Rigidbody on the camera has its velocities zeroed each frame, leaving the transform
        // changes below as the only motion.
        if (rb != null)
        {
            rb.velocity =
                    rb.angularVelocity =
                            Vector3.zero
                            ;
        }

        DORNEMEX.Input.IGameControllerState gcs =
                DORNEMEX.InputSys.Global()
                    .GetPlayerControls(0)
                    .GetGameControllerState()
                    ;

        float dt =
                Time.deltaTime
                ;

        if (gcs.GetButton(DORNEMEX.Input.GameDigitalControlType.BLIMP_R_BUMPER))
        {
            // The trigger scales the zoom rate and the sign of the left stick's Y picks the
            // direction. The offset is added once per frame, and the sum passes through
            // DORNEMEXMath.Bound with 15 and 140 before becoming the field of view.
            float offset =
                    DORNEMEXMath.Map(
                        0,
                        1.0f,
                        2,
                        30.0f,
                        gcs.GetAnalog(DORNEMEX.Input.GameAnalogControlType.BLIMP_R_TRIGGER)
                            ) *
                    deadspot_adjust(
                        gcs.GetAnalog(DORNEMEX.Input.GameAnalogControlType.BLIMP_L_STICK_Y)
                            )
                    ;

            float new_fov =
                    DORNEMEXMath.Bound(
                        dst.fieldOfView + offset,
                        15,
                        140
                            )
                    ;

            dst.fieldOfView = new_fov;
        }
        else
        {
            float z =
                    0
                    ;
            if (
                    gcs.GetButton(DORNEMEX.Input.GameDigitalControlType.BLIMP_DPAD_LEFT) ||
                    gcs.GetButton(DORNEMEX.Input.GameDigitalControlType.BLIMP_DPAD_RIGHT)
                        )
            {
                // When both buttons are held, right wins and gives -0.5 roll; left alone gives
                // +0.5.
                z =
                        gcs.GetButton(DORNEMEX.Input.GameDigitalControlType.BLIMP_DPAD_RIGHT) ?
                                -0.5f :
                                0.5f
                                ;
            }

            float y =
                    0
                    ;
            if (
                    gcs.GetButton(DORNEMEX.Input.GameDigitalControlType.BLIMP_DPAD_UP) ||
                    gcs.GetButton(DORNEMEX.Input.GameDigitalControlType.BLIMP_DPAD_DOWN)
                        )
            {
                // When both buttons are held, down wins with -1; up alone gives +1.
                y =
                        gcs.GetButton(DORNEMEX.Input.GameDigitalControlType.BLIMP_DPAD_DOWN) ?
                                -1.0f :
                                1.0f
                                ;
            }

            Vector3 dv =
                    new Vector3(
                        deadspot_adjust(gcs.GetAnalog(DORNEMEX.Input.GameAnalogControlType.BLIMP_L_STICK_X)),
                        y,
                        deadspot_adjust(gcs.GetAnalog(DORNEMEX.Input.GameAnalogControlType.BLIMP_L_STICK_Y))
                            )
                    ;

            // Input under the small threshold counts as released. Fresh input sets the velocity
            // outright, scaled by the trigger-mapped speed and dt. Released input multiplies the
            // old velocity by 0.8 each frame, so after 10 frames about 0.11 of it remains.
            if (dv.sqrMagnitude > 0.001f)
            {
                float max_speed =
                        DORNEMEXMath.Map(
                            0,
                            1.0f,
                            2,
                            30.0f,
                            gcs.GetAnalog(DORNEMEX.Input.GameAnalogControlType.BLIMP_R_TRIGGER)
                                )
                        ;

                dv *=
                        max_speed *
                        dt
                        ;

                m_v = dv;
            }
            else
            {
                m_v *=
                        0.8f
                        ;
            }

            dst.transform.Translate(
                m_v
                    )
                    ;

            Vector3 rot =
                    new Vector3(
                        deadspot_adjust(gcs.GetAnalog(DORNEMEX.Input.GameAnalogControlType.BLIMP_R_STICK_Y)),
                        deadspot_adjust(gcs.GetAnalog(DORNEMEX.Input.GameAnalogControlType.BLIMP_R_STICK_X)),
                        z
                            )
                            ;

            // At full deflection and 60 frames per second, max_rot is 90/60 = 1.5 degrees per
            // frame, which is 90 degrees per second. On release, rotation decays by the same 0.8
            // factor as translation.
            if (rot.sqrMagnitude > 0.001f)
            {
                float max_rot =
                        90.0f *
                        dt
                        ;
                rot *=
                        max_rot
                        ;
                m_rot_v = rot;
            }
            else
            {
                m_rot_v *=
                        0.8f
                        ;
            }

            dst.transform.Rotate(
                m_rot_v
                    )
                    ;
        }
    }
}
