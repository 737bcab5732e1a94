/*
 * Draws an immediate-mode tuning panel for player 0's garage setup and writes edits back through
 * the global CarDataProvider. DoFakeGarageGUI reads the stored setup and passes each field through
 * do_slider, either directly or through do_wheel for the four corners. It stores the result only
 * when the GUI reports a change. Because it uses GUILayout and GUI.changed, it must run inside
 * Unity's OnGUI pass. The setup is read fresh on every call, so the provider holds the only state
 * between frames.
 */
using UnityEngine;

using N = NHostData;

class CFakeGarage
{
    delegate string format_f(float f);

    /// <summary>
    /// Lays out one boxed row: a 200-pixel label, the slider, then a readout from ff. The readout
    /// formats val as passed in, while the returned value is the slider's position after this
    /// frame's input.
    /// </summary>
    static float do_slider(string name, float min, float max, float val, format_f ff)
    {
        GUILayout.BeginHorizontal("box");
        GUILayout.Label(name, GUILayout.Width(200));
        float res =
                GUILayout.HorizontalSlider(val, min, max);
        GUILayout.Label(ff(val));
        GUILayout.EndHorizontal();

        return res;
    }

    /// <summary>
    /// Runs the four per-corner sliders on s and returns it, so callers must store the returned
    /// value back, as the assignments in DoFakeGarageGUI do. Bump, rebound and spring span 0..1,
    /// and tire pressure spans 10..50, shown with one decimal.
    /// </summary>
    static N.WheelSetup do_wheel(string name, N.WheelSetup s)
    {
        s.bump =
                do_slider(name + "-Bump", 0, 1, s.bump, v => string.Format("{0:F2}", v))
                ;
        s.rebound =
                do_slider(name + "-Rebound", 0, 1, s.rebound, v => string.Format("{0:F2}", v))
                ;
        s.spring =
                do_slider(name + "-Spring", 0, 1, s.spring, v => string.Format("{0:F2}", v))
                ;
        s.tire_pressure =
                do_slider(name + "-Pressure", 10, 50, s.tire_pressure, v => string.Format("{0:F1}", v))
                ;

        return s;
    }

    public static void DoFakeGarageGUI()
    {
        // Saved so that the yellow text colour set below does not carry over to GUI drawn after
        // this panel; it is restored at the end.
        Color oldcolor =
                GUI.contentColor
                ;

        GUI.contentColor =
                Color.yellow
                ;
        CarDataProvider cdp =
                CarDataProvider.GetGlobal()
                ;

        N.GarageSetup gs =
                cdp.GetPlayerSetup(0)
                ;

        // Each column is half the screen. On a 1920x1080 screen, width is 960, and the left area
        // is at x=96, y=108, 768 wide and 864 tall. The right area starts at x=960+96=1056.
        float width =
                Screen.width * 0.5f
                ;

        GUILayout.BeginArea(
                new Rect(
                    width * 0.1f,
                    Screen.height * 0.1f,
                    width * 0.8f,
                    Screen.height * 0.8f
                        )
                    )
                    ;

        gs.wheel_lf =
                do_wheel("LF", gs.wheel_lf);
        gs.wheel_rf =
                do_wheel("RF", gs.wheel_rf);
        gs.wheel_lr =
                do_wheel("LR", gs.wheel_lr);
        gs.wheel_rr =
                do_wheel("RR", gs.wheel_rr);

        GUILayout.EndArea();

        GUILayout.BeginArea(
                new Rect(
                    width + width * 0.1f,
                    Screen.height * 0.1f,
                    width * 0.8f,
                    Screen.height * 0.8f
                        )
                    )
                    ;

        // Weight-style values are stored as fractions and shown as percentages, so a wedge of 0.5
        // reads "50.00".
        gs.wedge =
                do_slider("Wedge", 0.45f, 0.55f, gs.wedge, v => string.Format("{0:F2}", v * 100))
                ;
        gs.nose_weight =
                do_slider("Front Weight", 0.48f, 0.55f, gs.nose_weight, v => string.Format("{0:F2}", v * 100))
                ;
        gs.left_weight =
                do_slider("Left Weight", 0.4580f, 0.5420f, gs.left_weight, v => string.Format("{0:F2}", v * 100))
                ;

        gs.wheel_lf.camber =
                do_slider("Camber-LF", 0, 1, gs.wheel_lf.camber, v => string.Format("{0:F2}", v));

        gs.wheel_rf.camber =
                do_slider("Camber-RF", 0, 1, gs.wheel_rf.camber, v => string.Format("{0:F2}", v));

        // Each gear's lower bound is the current ratio of the next gear up, so 1st cannot be
        // dragged below 2nd, 2nd below 3rd, or 3rd below 4th. 4th bottoms out at 0.5, and every
        // gear tops out at 3.5. Each bound uses the next gear's value from before that gear's own
        // slider runs this frame.
        gs.gearbox_0 =
                do_slider(
                    "1st Gear",
                    gs.gearbox_1,
                    3.5f,
                    gs.gearbox_0,
                    v => string.Format("{0:F2}", v)
                    )
                    ;
        gs.gearbox_1 =
                do_slider(
                    "2nd Gear",
                    gs.gearbox_2,
                    3.5f,
                    gs.gearbox_1,
                    v => string.Format("{0:F2}", v)
                        )
                        ;
        gs.gearbox_2 =
                do_slider(
                    "3rd Gear",
                    gs.gearbox_3,
                    3.5f,
                    gs.gearbox_2,
                    v => string.Format("{0:F2}", v)
                    )
                    ;
        gs.gearbox_3 =
                do_slider(
                    "4th Gear",
                    0.5f,
                    3.5f,
                    gs.gearbox_3,
                    v => string.Format("{0:F2}", v)
                    )
                    ;
        gs.rear_end_ratio =
                do_slider(
                        "Rear End Ratio",
                        2.8f,
                        6.5f,
                        gs.rear_end_ratio,
                        v => string.Format("{0:F2}", v)
                            )
                            ;

        gs.front.swaybar =
                do_slider(
                        "Front Swaybar",
                        0.0625f,
                        1.0f,
                        gs.front.swaybar,
                        v => string.Format("{0:F2}", v)
                            )
                            ;

        gs.rear.swaybar =
                do_slider(
                        "Rear Swaybar",
                        0.0625f,
                        1.0f,
                        gs.rear.swaybar,
                        v => string.Format("{0:F2}", v)
                            )
                            ;

        // Shown as a whole percentage, so 0.62 reads "62".
        gs.brake_bias =
                do_slider(
                        "Brake Bias",
                        0.1f,
                        0.9f,
                        gs.brake_bias,
                        v => string.Format("{0:F0}", v * 100)
                            )
                            ;

        gs.rear.spoiler =
                do_slider(
                        "Rear Spoiler",
                        0.1f,
                        1.0f,
                        gs.rear.spoiler,
                        v => string.Format("{0:F2}", v)
                            )
                            ;

        gs.front.spoiler =
                do_slider(
                        "Front Spoiler",
                        0.1f,
                        1.0f,
                        gs.front.spoiler,
                        v => string.Format("{0:F2}", v)
                            )
                            ;

        gs.trim =
                do_slider(
                        "Trim",
                        0.0f,
                        3.0f,
                        gs.trim,
                        v => string.Format("{0:F2}", v)
                            )
                            ;
        // Stored in radians, with the bounds converted from 0 and 35 degrees; the readout converts
        // the value back to degrees.
        gs.wheel_lock =
                do_slider(
                        "Wheel Lock",
                        DORNEMEXMath.DegreeToRad(0.0f),
                        DORNEMEXMath.DegreeToRad(35.0f),
                        gs.wheel_lock,
                        v => string.Format("{0} Degrees", DORNEMEXMath.RadToDegree(v))
                            )
                            ;

        // Replaces the whole working copy, including every slider edit made above in this frame,
        // with the tweaked default from the provider.
        if (GUILayout.Button("Restore defaults"))
        {
            gs =
                    cdp.GetDefaultPlayerSetup()
                    ;
        }

        GUILayout.EndArea();
        // Skipping the write on unchanged frames means that merely drawing the panel never touches
        // the stored setup.
        if (GUI.changed)
        {
            cdp.SetPlayerSetup(0, gs);
        }

        GUI.contentColor =
                oldcolor
                ;
    }
}
