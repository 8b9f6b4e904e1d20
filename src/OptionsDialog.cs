/*
 * Binds sound and music sliders to the stored volumes and turns each slider value into a decibel
 * level on its mixer group.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;
using SimpleJSON;
using UnityEngine.Audio;

public class OptionsDialog : BaseDialog {
    private const string SOUND_VALUE = "SoundVolume";
    private const string MUSIC_VALUE = "MusicVolume";

    [SerializeField] private AudioMixerGroup _musicGroup;
    [SerializeField] private AudioMixerGroup _soundGroup;
	[SerializeField] public Slider _soundSlider;
	[SerializeField] public Slider _musicSlider;

    void Start()
    {
        // Listeners are added before the stored values are set, so a value that differs from the
        // slider's current one fires them and pushes the volume to the mixer.
        _soundSlider.onValueChanged.AddListener(onSoundValueChange);
        _musicSlider.onValueChanged.AddListener(onMusicValueChange);
        _soundSlider.value = SoundValue;
        _musicSlider.value = MusicValue;
    }

    public void onMusicValueChange(float value)
    {
        MusicValue = value;

        // A value of 0 would give negative infinity from Log10, so -80 dB stands in for silence.
        if (value == 0)
        {
            value = -80f;
        }
        else
        {
            // A linear slider value becomes decibels: 1 gives 0 dB, 0.5 gives about -6 dB, and 0.1
            // gives -20 dB.
            value = 20 * Mathf.Log10(value);
        }

        // The exposed mixer parameter name is the group name followed by "Volume".
        _musicGroup.audioMixer.SetFloat(_musicGroup.name + "Volume", value);        
    }

    public void onSoundValueChange(float value)
    {
		SoundValue = value;

        if (value == 0)
        {
            value = -80f;
        }
        else
        {
            value = 20 * Mathf.Log10(value);
        }

        _soundGroup.audioMixer.SetFloat(_soundGroup.name + "Volume", value);        
    }

	public float SoundValue
	{
		get { return StorageManager.Audio.SoundVolume; }
		set { StorageManager.Audio.SoundVolume = value; }
	}

	public float MusicValue
	{
		get { return StorageManager.Audio.MusicVolume; }
		set { StorageManager.Audio.MusicVolume = value; }
	}

}
