/*
 * Shows the pause panel with the wave label and the music and sound button sprites, and forwards
 * clicks on its four buttons as one event that carries which button was pressed. The panel only
 * reads the "GameMusic" and "GameSound" prefs; after they change, UpdateMusicButtonState or
 * UpdateSoundButtonState has to be called again for a sprite to follow. ClearContext drops every
 * listener.
 */
using System;
using UnityEngine;

/// <summary>
/// The pause menu: the current wave, music and sound switches (their state from PlayerPrefs
/// "GameMusic"/"GameSound"), quit and resume.
/// </summary>
public class PveBattlePauseUIController : UIControllerBase
{
    public enum EButtonType
    {
        GameMusic,
        GameSound,
        QuitGame,
        ResumeGame,
    }

    [AutoBind("LabelWave")]
    public UILabel labelWave;
    [AutoBind("ButtonMusic")]
    public UIButton btnMusic;
    [AutoBind("ButtonSound")]
    public UIButton btnSound;
    [AutoBind("ButtonQuit")]
    public UIButton btnQuit;
    [AutoBind("ButtonResume")]
    public UIButton btnResume;

    public event Action<EButtonType> OnPauseUIButtonEvent;

    void Awake()
    {
        // Each handler is assigned with =, so it replaces any onClick already set on that listener
        // instead of adding to it.
        UIEventListener.Get(btnMusic.gameObject).onClick = go => RaiseButtonEvent(EButtonType.GameMusic);
        UIEventListener.Get(btnSound.gameObject).onClick = go => RaiseButtonEvent(EButtonType.GameSound);
        UIEventListener.Get(btnQuit.gameObject).onClick = go => RaiseButtonEvent(EButtonType.QuitGame);
        UIEventListener.Get(btnResume.gameObject).onClick = go => RaiseButtonEvent(EButtonType.ResumeGame);
    }

    private void RaiseButtonEvent(EButtonType type)
    {
        if (OnPauseUIButtonEvent != null)
        {
            OnPauseUIButtonEvent(type);
        }
    }

    /// <summary>
    /// currWaveIndex counts from 0.
    /// </summary>
    public void ShowPauseUI(int currWaveIndex, int waveCount)
    {
        NGUITools.SetActive(gameObject, true);
        // The label counts waves from 1: index 2 of 5 waves reads "3/5".
        labelWave.text = string.Format("{0}/{1}", currWaveIndex + 1, waveCount);
        UpdateMusicButtonState();
        UpdateSoundButtonState();
    }

    public void HidePauseUI()
    {
        NGUITools.SetActive(gameObject, false);
    }

    public void UpdateMusicButtonState()
    {
        // A missing key counts as 1, so music shows as on until some value other than 1 is stored.
        btnMusic.normalSprite = PlayerPrefs.GetInt("GameMusic", 1) == 1 ? "MusicOn" : "MusicOff";
    }

    public void UpdateSoundButtonState()
    {
        btnSound.normalSprite = PlayerPrefs.GetInt("GameSound", 1) == 1 ? "SoundOn" : "SoundOff";
    }

    public override void ClearContext()
    {
        OnPauseUIButtonEvent = null;
        base.ClearContext();
    }
}
