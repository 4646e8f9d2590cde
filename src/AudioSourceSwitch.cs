/*
 * Keeps the sibling AudioSource's enabled state in step with the shared isSound value, passing
 * true to ListenAndInit in Awake and false in OnDestroy; it does nothing while isSound is null.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioSourceSwitch : MonoBehaviour
{
    public static IObservable<bool> isSound;

    private AudioSource adsc;

    private void Listen(bool isOn)
    {
        isSound?.ListenAndInit(isOn, OnIsSoundVC);
    }
    private void OnIsSoundVC(bool nv, bool ov)
    {
        adsc.enabled = nv;
    }

    void Awake()
    {
        adsc = GetComponent<AudioSource>();
        Listen(true);
    }
    void OnDestroy()
    {
        Listen(false);
    }
}
