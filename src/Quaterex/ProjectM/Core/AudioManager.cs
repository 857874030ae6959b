using UnityEngine;

namespace Quaterex.ProjectM.Core
{
	/// <summary>
	/// Plays sounds and the background music by name. The engine stand-in has no audio, so this
	/// only keeps what is playing.
	/// </summary>
	public class AudioManager
	{
		static AudioManager _instance;

		public static AudioManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new AudioManager();
				}
				return _instance;
			}
		}

		public string backGroundMusic { get; private set; }

		public string sound { get; private set; }

		/// <summary>
		/// Restarting the music that is already playing does nothing.
		/// </summary>
		public void PlayBackGroundMusic(string name)
		{
			if (backGroundMusic == name)
			{
				return;
			}
			backGroundMusic = name;
			Debug.Log("AudioManager::PlayBackGroundMusic " + name);
		}

		public void StopBackGroundMusic()
		{
			backGroundMusic = null;
		}

		public void PlaySound(string name)
		{
			sound = name;
		}

		public void StopSound()
		{
			sound = null;
		}
	}
}
