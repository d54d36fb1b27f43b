/*
 * Plays the assigned VisualEffect on demand: it sends the named event when one is set, otherwise
 * calls Play, and only logs a warning when none is assigned.
 */
using UnityEngine;
using UnityEngine.VFX;

public class PlayEffect : MonoBehaviour
{
    [Header("VFX a reproducir")]
    public VisualEffect visualEffect;

    [Header("Nombre del evento (opcional)")]
    public string eventName = "OnPlay";

    public void PlayVFX()
    {
        if (visualEffect == null)
        {
            Debug.LogWarning("No hay VisualEffect asignado.");
            return;
        }

        if (string.IsNullOrEmpty(eventName))
        {
            visualEffect.Play();
            return;
        }
        visualEffect.SendEvent(eventName);
    }
}
