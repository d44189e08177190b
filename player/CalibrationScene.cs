// The Calibration scene: the wizard with its beat key, pop canvas and texts.
using UnityEngine;
using static Player.Placeholders;

namespace Player
{
    public static class CalibrationScene
    {
        public static void Build()
        {
            CalibrationWizard w = Script<CalibrationWizard>("CalibrationWizard");
            Set(w, ("playerColor", GameState.P1_LIGHT_COLOR));
            w.text.text = "TAP SPACE ON THE BEAT";
            w.confirmMsg.text = "LATENCY SET";
        }
    }
}
