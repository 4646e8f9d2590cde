/*
 * An IVibrateCtrler whose eight methods all return without doing anything, so calls routed to it
 * have no effect.
 */
using UnityEngine;

public class FakeVibrateCtrler : IVibrateCtrler
{
    public void VibrateLong() {

    }

    public void VibrateShortLight() {

    }

    public void VibrateShortHeavy() {

    }

    public void Vibrate() {
    }

    public void VibrateLongIG() {

    }

    public void VibrateShortLightIG() {

    }

    public void VibrateShortHeavyIG() {

    }

    public void VibrateIG() {
    }
}
