/*
 * Coroutines that change an AudioSource's volume in a straight line, one step per frame. FadeOut
 * lowers it from its current level toward zero. FadeIn and FadeInPlay set it to zero and raise it
 * by Time.deltaTime / FadeTime each frame, so with FadeTime 2.5 and maxvol 0.4 the rise takes
 * about one second. FadeInPlay starts playback first.
 */
using System.Collections;
using UnityEngine;

public static class AudioController
{
    public static IEnumerator FadeOut (AudioSource audioSource, float FadeTime) {

        float startVolume = audioSource.volume;

        while (audioSource.volume > 0) {
            // Each frame removes deltaTime/FadeTime of the starting volume, so the fade takes
            // about FadeTime seconds whatever the starting level.
            audioSource.volume -= startVolume * Time.deltaTime / FadeTime;

            yield return null;
        }
    }
    
    public static IEnumerator FadeIn (AudioSource audioSource, float FadeTime, float maxvol) {

        audioSource.volume = 0f;
        
        while (audioSource.volume < maxvol) {
            audioSource.volume += Time.deltaTime / FadeTime;

            yield return null;
        }
    }
    
    public static IEnumerator FadeInPlay (AudioSource audioSource, float FadeTime, float maxvol) {
        
        audioSource.Play ();
        audioSource.volume = 0f;
        
        while (audioSource.volume < maxvol) {
            audioSource.volume += Time.deltaTime / FadeTime;

            yield return null;
        }
    }
}
