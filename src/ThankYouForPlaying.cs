/*
 * Runs the demo-end window. It pauses the game when shown, formats the remaining play time as a
 * minutes-and-seconds countdown, and offers a shortcut that resets the session duration and
 * resumes. The countdown flag is static, so ToggleCountdown and EnableCountdown work without an
 * instance and only touch the label once Awake has stored one.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using BelowTheStone;

public class ThankYouForPlaying : Window
{
    private static ThankYouForPlaying instance;

    public int secondsPlayingLeft = 0;
    public int minuteExtension = 10;

    public TextMeshProUGUI demoCountdown;


    private static bool countdownEnabled = false;
    public bool CountdownEnabled => countdownEnabled;

    private void Awake()
    {
        instance = this;
        countdownEnabled = true;
    }

    protected override void OnShown()
    {
        Game.Pause(true);
    }

    public void UpdateTimer()
    {
        instance = this;

        // For example, 125 seconds gives minutes 2 and seconds 5, shown as "02:05".
        int minutes = secondsPlayingLeft / 60;
        int seconds = secondsPlayingLeft % 60;
        demoCountdown.text = minutes.ToString("00") + ":" + seconds.ToString("00");
    }

    protected override void OnUpdate()
    {
        if (!countdownEnabled)
        {
            return;
        }

        // Holding Left Shift and pressing C closes the window. This is read through the legacy
        // Input class, not the input actions.
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.C))
        {
            CloseAndResume();
        }
    }

    private void CloseAndResume()
    {
        Game.SessionData.ResetSessionDuration();
        Game.Pause(false);
        Hide(true);
    }

    public static void ToggleCountdown()
    {
        countdownEnabled = !countdownEnabled;
        EnableCountdown(countdownEnabled);
    }
    public static void EnableCountdown(bool enable)
    {
        countdownEnabled = enable;

        if (instance)
        {
            instance.demoCountdown.transform.parent.gameObject.SetActive(enable);
        }
    }

    public void OnContinueButtonPressed()
    {
        Game.Pause(true);
        Game.SessionData.Clear();
        BelowTheStoneMainLogic.LoadGameState(GameState.Type.tutorial);
    }
}
