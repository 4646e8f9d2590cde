/*
 * Declares four vibration variants, each twice: once plain and once with an IG suffix.
 */
using UnityEngine;

public interface IVibrateCtrler {

	void VibrateLong();

	void VibrateShortLight();

	void VibrateShortHeavy();

	void Vibrate();

	void VibrateLongIG();

	void VibrateShortLightIG();

	void VibrateShortHeavyIG();

	void VibrateIG();
}
