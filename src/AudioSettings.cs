/// <summary>
/// Exposes sound and music volumes as floats kept in the settings service found at construction,
/// defaulting to 0.5 when unset; Load and Save are empty, since each get and set goes straight to
/// the service.
/// </summary>
public class AudioSettings
{
	private const string SOUND_VALUE = "SoundVolume";

	private const string MUSIC_VALUE = "MusicVolume";

	private ISettingsService settings;

	public AudioSettings()
	{
		settings = ServiceLocator.Get<ISettingsService>();
	}

	public float SoundVolume
	{
		get
		{
			return settings.Get<float>(SOUND_VALUE, 0.5f);
		}
		set
		{
			settings.Set<float>(SOUND_VALUE, value);
		}
	}

	public float MusicVolume
	{
		get
		{
			return settings.Get<float>(MUSIC_VALUE, 0.5f);
		}
		set
		{
			settings.Set<float>(MUSIC_VALUE, value);
		}
	}

	public void Load()
	{
	}

	public void Save()
	{
	}
}
