/*
 * Turns the old on/off sound flags into volume floats: a flag of 1, or a missing flag, gives 1.0,
 * and anything else gives 0.0. The old int keys are left in place.
 */
using UnityEngine;

namespace DeadShell.DataUpdateScripts
{
    public class _3SoundSettingsTransfer : IDataUpdateScript
    {
        public int DataVersion
        {
            get { return 3; }
        }

        public int Priority
        {
            get { return 0; }
        }

        public void Run()
        {
            float musicVolume = PlayerPrefs.GetInt("SoundManager.isMusic", 1) == 1 ? 1.0f : 0.0f;
            PlayerPrefs.SetFloat("SoundManager.MusicVolume", musicVolume);

            float soundVolume = PlayerPrefs.GetInt("SoundManager.isSound", 1) == 1 ? 1.0f : 0.0f;
            PlayerPrefs.SetFloat("SoundManager.SoundVolume", soundVolume);
        }
    }
}
