/*
 * On Awake, registers itself as Instance and plays the logo movie full screen, cancelable by
 * input, then switches to the start screen.
 */
using UnityEngine;
using System.Collections;
using System;

public class PlayMovieManager : MonoBehaviour {
    public static PlayMovieManager Instance { get; set; }
    void Awake() {
        Instance = this;
        Play("logo_gleam.mp4", () => {
            ScreenManager.Instance.SetScreen(GAME_SCREEN.StartScreen);
        });
    }

    public void Play(string movie_name, Action action) {
        StartCoroutine(CoPlayVideo(movie_name, action));
    }

    private IEnumerator CoPlayVideo(string movie_name, Action action) {
        Handheld.PlayFullScreenMovie(movie_name, Color.black, FullScreenMovieControlMode.CancelOnInput);
        // Handheld.PlayFullScreenMovie pauses Unity during playback, so the callback runs after
        // the movie ends or is cancelled, at the end of the next frame.
        yield return new WaitForEndOfFrame();
        if (action != null) {
            action();
        }
    }
}
