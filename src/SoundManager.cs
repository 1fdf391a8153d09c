/*
 * Central audio player, reached through the static Instance set in Awake. It owns one music source
 * and a pool of sound sources. Named methods map game events, weapon types and monster families to
 * clips and hand them to PlaySound, which takes the first idle pool source. Music and sound
 * volumes live in PlayerPrefs: reading falls back to 1, and setting saves the value and rescales
 * the sources at once. Music loops through random battle tracks with five-second fades, and a
 * static save slot lets both volumes be muted and later restored.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace DeadShell
{
    public class SoundManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so a later instance replaces an earlier one, and the value is null before
        /// any Awake has run.
        /// </summary>
        public static SoundManager Instance { get; private set; }

        [SerializeField]
        private AudioSource musicSource;

        /// <summary>
        /// Pool shared by all one-shot sounds; it must hold at least one source, since
        /// GetFreeSoundSource falls back to index 0.
        /// </summary>
        [SerializeField]
        private AudioSource[] soundSources;

        [SerializeField]
        private AudioClip buttonTapClip;

        /// <summary>
        /// Random picks from this and the other clip arrays use Random.Range(0, Length), whose
        /// upper bound is exclusive, so each array needs at least one clip.
        /// </summary>
        [SerializeField]
        private AudioClip[] battleOstClips;

        [SerializeField]
        private AudioClip slotRotateClip;

        [SerializeField]
        private AudioClip slotSelectedClip;

        [SerializeField]
        private AudioClip spinClip;

        [SerializeField]
        private AudioClip upgradeClip;

        [SerializeField]
        private AudioClip goldboxOpenClip;

        [SerializeField]
        private AudioClip cardTouchedClip;

        [SerializeField]
        private AudioClip goldcardTouchedClip;

        [SerializeField]
        private AudioClip useMedkitClip;

        [SerializeField]
        private AudioClip swapWeaponClip;

        [SerializeField]
        private AudioClip reloadWeaponClip;

        [SerializeField]
        private AudioClip critAttackClip;

        [SerializeField]
        private AudioClip emptyAttackClip;

        [SerializeField]
        private AudioClip missAttackClip;

        [SerializeField]
        private AudioClip[] searchItemClips;

        [SerializeField]
        private AudioClip[] moneyGainClips;

        [SerializeField]
        private AudioClip[] zombieDeadClips;

        [SerializeField]
        private AudioClip[] ghoulDeadClips;

        [SerializeField]
        private AudioClip[] spiderDeadClips;

        [SerializeField]
        private AudioClip[] ghostDeadClips;

        [SerializeField]
        private AudioClip[] golemDeadClips;

        [SerializeField]
        private AudioClip[] cyborgDeadClips;

        [SerializeField]
        private AudioClip[] axeAttackClips;

        [SerializeField]
        private AudioClip bfgAttackClip;

        [SerializeField]
        private AudioClip chainsawAttackClip;

        [SerializeField]
        private AudioClip pistolAttackClip;

        [SerializeField]
        private AudioClip chaingunAttackClip;

        [SerializeField]
        private AudioClip rifleAttackClip;

        [SerializeField]
        private AudioClip shotgunAttackClip;

        [SerializeField]
        private AudioClip plasmagunAttackClip;

        [SerializeField]
        private AudioClip rocketLauncherAttackClip;

        [SerializeField]
        private AudioClip sniperRifleAttackClip;

        [SerializeField]
        private AudioClip gameOverClip;

        [SerializeField]
        private AudioClip levelCompleteClip;

        [SerializeField]
        private AudioClip perkActiveClip;

        [SerializeField]
        private AudioClip shipUpgradeClip;

        [SerializeField]
        private AudioClip shipSearchClip;

        [SerializeField]
        private AudioClip boxAttackClip;

        [SerializeField]
        private AudioClip questCompleteClip;

        /// <summary>
        /// Music is scaled to at most 0.3 of full source volume and sounds to 1: a MusicVolume of
        /// 0.5 gives musicSource.volume 0.15.
        /// </summary>
        private const float MaxMusicSourceVolume = 0.3f;

        private const float MaxSoundSourceVolume = 1f;

        public const string MusicVolumeKey = "SoundManager.MusicVolume";

        public const string SoundVolumeKey = "SoundManager.SoundVolume";

        public float MusicVolume
        {
            // Read from PlayerPrefs on every access, 1 when never saved; the setter writes the
            // pref and rescales musicSource at once.
            get { return PlayerPrefs.GetFloat(MusicVolumeKey, 1f); }
            set
            {
                PlayerPrefs.SetFloat(MusicVolumeKey, value);
                SetMusicVolume(value);
            }
        }

        public float SoundVolume
        {
            // Same as MusicVolume but for the sound pool; PlaySound also reads it for every new
            // sound.
            get { return PlayerPrefs.GetFloat(SoundVolumeKey, 1f); }
            set
            {
                PlayerPrefs.SetFloat(SoundVolumeKey, value);
                SetSoundsVolume(value);
            }
        }

        private float musicVolume;


        private float soundVolume;

        private void Awake()
        {
            Instance = this;
            // Applies the stored levels to all sources before any clip plays.
            SetMusicVolume(MusicVolume);
            SetSoundsVolume(SoundVolume);
        }

        public void PlayMusic()
        {
            // Each call starts a separate endless loop driving the same musicSource.
            StartCoroutine(ProcessPlayMusic());
        }

        private IEnumerator ProcessPlayMusic()
        {
            while (true)
            {
                // Fades toward the target over 5 s from the current volume. On the first pass the
                // source already sits at that level from Awake; after each fade-out it rises from
                // 0. A volume of 0 skips both fades.
                if (MusicVolume != 0)
                    musicSource.DOFade(GetAudioSourceVolume(MaxMusicSourceVolume, MusicVolume), 5f);
                // A random track, which may repeat the previous one.
                musicSource.clip = battleOstClips[Random.Range(0, battleOstClips.Length)];
                musicSource.Play();
                // Resumes when 5 s remain, e.g. at 115 s of a 120 s track, so the fade-out ends
                // with the track. A track shorter than 5 s fades at once.
                yield return new WaitWhile(() => musicSource.time + 5f < musicSource.clip.length);
                if (MusicVolume != 0)
                {
                    // The loop waits for this fade before starting the next track.
                    var tween = musicSource.DOFade(0f, 5f);
                    yield return tween.WaitForCompletion();
                }
            }
        }

        public void ButtonClick()
        {
            PlaySound(buttonTapClip);
        }

        public void Spin()
        {
            PlaySound(spinClip);
        }

        public void QuestComplete()
        {
            PlaySound(questCompleteClip);
        }

        public void GoldboxOpen()
        {
            PlaySound(goldboxOpenClip);
        }

        public void SearchItem()
        {
            PlaySound(searchItemClips[Random.Range(0, searchItemClips.Length)]);
        }

        public void BoxAttack()
        {
            PlaySound(boxAttackClip);
        }

        public void GameOver()
        {
            PlaySound(gameOverClip);
        }

        public void LevelComplete()
        {
            PlaySound(levelCompleteClip);
        }

        public void UseMedkit()
        {
            PlaySound(useMedkitClip);
        }

        public void WeaponAttack(Weapon.WpType weaponType)
        {
            // Weapons are grouped by family. Axes pick a random clip, every other family has one
            // clip, and a type with no case plays nothing.
            switch (weaponType)
            {
                case Weapon.WpType.ScoutAxe:
                case Weapon.WpType.DeltaScoutAxe:
                case Weapon.WpType.TrooperAxe:
                case Weapon.WpType.CommandosAxe:
                case Weapon.WpType.HellStrikerAxe:
                case Weapon.WpType.MedicAxe:
                case Weapon.WpType.SniperAxe:
                case Weapon.WpType.DeltasquadAxe:
                    PlaySound(axeAttackClips[Random.Range(0, axeAttackClips.Length)]);
                    break;
                case Weapon.WpType.Chainsaw1:
                case Weapon.WpType.Chainsaw2:
                case Weapon.WpType.Chainsaw3:
                case Weapon.WpType.Chainsaw4:
                    PlaySound(chainsawAttackClip);
                    break;
                case Weapon.WpType.Pistol1:
                case Weapon.WpType.Pistol2:
                case Weapon.WpType.Pistol3:
                case Weapon.WpType.Pistol4:
                    PlaySound(pistolAttackClip);
                    break;
                case Weapon.WpType.Shotgun1:
                case Weapon.WpType.Shotgun2:
                case Weapon.WpType.Shotgun3:
                case Weapon.WpType.Shotgun4:
                    PlaySound(shotgunAttackClip);
                    break;
                case Weapon.WpType.Rifle1:
                case Weapon.WpType.Rifle2:
                case Weapon.WpType.Rifle3:
                case Weapon.WpType.Rifle4:
                    PlaySound(rifleAttackClip);
                    break;
                case Weapon.WpType.Plasmagun1:
                case Weapon.WpType.Plasmagun2:
                case Weapon.WpType.Plasmagun3:
                case Weapon.WpType.Plasmagun4:
                    PlaySound(plasmagunAttackClip);
                    break;
                case Weapon.WpType.Chaingun1:
                case Weapon.WpType.Chaingun2:
                case Weapon.WpType.Chaingun3:
                case Weapon.WpType.Chaingun4:
                case Weapon.WpType.CyborgChaingun:
                    PlaySound(chaingunAttackClip);
                    break;
                case Weapon.WpType.RocketLauncher1:
                case Weapon.WpType.RocketLauncher2:
                case Weapon.WpType.RocketLauncher3:
                case Weapon.WpType.RocketLauncher4:
                    PlaySound(rocketLauncherAttackClip);
                    break;
                case Weapon.WpType.Bfg1:
                case Weapon.WpType.Bfg2:
                case Weapon.WpType.Bfg3:
                case Weapon.WpType.Bfg4:
                    PlaySound(bfgAttackClip);
                    break;
                case Weapon.WpType.SniperRifle1:
                case Weapon.WpType.SniperRifle2:
                case Weapon.WpType.SniperRifle3:
                case Weapon.WpType.SniperRifle4:
                    PlaySound(sniperRifleAttackClip);
                    break;
            }
        }

        public void SwapWeapon()
        {
            PlaySound(swapWeaponClip);
        }

        public void ReloadWeapon()
        {
            PlaySound(reloadWeaponClip);
        }

        public void Upgrade()
        {
            PlaySound(upgradeClip);
        }

        public void UpgradeSpaceship()
        {
            PlaySound(shipUpgradeClip);
        }

        public void SearchSpaceship()
        {
            PlaySound(shipSearchClip);
        }

        public void ActivePerk()
        {
            PlaySound(perkActiveClip);
        }

        public void MissAttack()
        {
            PlaySound(missAttackClip);
        }

        public void CritAttack()
        {
            PlaySound(critAttackClip);
        }

        public void EmptyAttack()
        {
            PlaySound(emptyAttackClip);
        }

        public void CardTouched()
        {
            PlaySound(cardTouchedClip);
        }

        public void MonsterDead(Monster.MnFamily monsterFamily)
        {
            // Each family picks a random death clip from its own array; a family with no case
            // plays nothing.
            switch (monsterFamily)
            {
                case Monster.MnFamily.Ghouls:
                    PlaySound(ghoulDeadClips[Random.Range(0, ghoulDeadClips.Length)]);
                    break;
                case Monster.MnFamily.Ghosts:
                    PlaySound(ghostDeadClips[Random.Range(0, ghostDeadClips.Length)]);
                    break;
                case Monster.MnFamily.Spiders:
                    PlaySound(spiderDeadClips[Random.Range(0, spiderDeadClips.Length)]);
                    break;
                case Monster.MnFamily.Golems:
                    PlaySound(golemDeadClips[Random.Range(0, golemDeadClips.Length)]);
                    break;
                case Monster.MnFamily.Zombies:
                    PlaySound(zombieDeadClips[Random.Range(0, zombieDeadClips.Length)]);
                    break;
                case Monster.MnFamily.Cyborgs:
                    PlaySound(cyborgDeadClips[Random.Range(0, cyborgDeadClips.Length)]);
                    break;
            }
        }

        public void GoldcardTouched()
        {
            // Half the current sound volume: SoundVolume 0.8 plays at 0.4.
            PlaySound(goldcardTouchedClip, 0.5f);
        }

        public void SlotSelected()
        {
            PlaySound(slotSelectedClip);
        }

        public void SlotRotate(float duration)
        {
            StartCoroutine(ProcessSlotRotate(duration));
        }

        /// <summary>
        /// Holds one pool source for the whole duration and restarts slotRotateClip whenever it
        /// stops, at half sound volume. The clip last started is not stopped when the time runs
        /// out.
        /// </summary>
        private IEnumerator ProcessSlotRotate(float duration)
        {
            // Time.fixedTime advances in fixed steps, so elapsed time is measured from the last
            // fixed step. The loop still runs when exactly duration has passed.
            var startTime = Time.fixedTime;
            var source = GetFreeSoundSource();
            while (Time.fixedTime - startTime <= duration)
            {
                if (!source.isPlaying)
                {
                    source.volume = GetAudioSourceVolume(1f, SoundVolume * 0.5f);
                    source.clip = slotRotateClip;
                    source.Play();
                }

                yield return null;
            }
        }

        public void MoneyGain()
        {
            StartCoroutine(ProcessMoneyGain());
        }

        private IEnumerator ProcessMoneyGain()
        {
            // Plays nine random coin clips back to back, each waiting its own length in scaled
            // time; several calls overlap.
            for (var i = 0; i < 9; ++i)
            {
                var clip = moneyGainClips[Random.Range(0, moneyGainClips.Length)];
                PlaySound(clip);
                yield return new WaitForSeconds(clip.length);
            }
        }

        /// <summary>
        /// volume is a factor on SoundVolume, not an absolute level: the source gets SoundVolume *
        /// volume.
        /// </summary>
        private void PlaySound(AudioClip clip, float volume = 1f)
        {
            // When every source is busy this reuses soundSources[0], cutting off what it was
            // playing.
            var soundSource = GetFreeSoundSource();
            soundSource.clip = clip;
            soundSource.volume = GetAudioSourceVolume(1f, SoundVolume * volume);
            soundSource.Play();
        }

        private AudioSource GetFreeSoundSource()
        {
            foreach (var source in soundSources)
            {
                if (!source.isPlaying)
                {
                    return source;
                }
            }

            return soundSources[0];
        }

        private void SetMusicVolume(float volume)
        {
            musicSource.volume = GetAudioSourceVolume(MaxMusicSourceVolume, volume);
        }

        private void SetSoundsVolume(float volume)
        {
            // Sets every pool source, so a change also reaches sounds already playing; new sounds
            // set their own volume in PlaySound.
            foreach (var source in soundSources)
            {
                source.volume = GetAudioSourceVolume(MaxSoundSourceVolume, volume);
            }
        }

        private float GetAudioSourceVolume(float audioSourceMaxVolume, float volume)
        {
            // Plain product, with no clamping here.
            return audioSourceMaxVolume * volume;
        }

        /// <summary>
        /// Static, so the saved levels outlive this instance. -10 marks nothing saved, and Restore
        /// skips any negative value.
        /// </summary>
        private static float savedMusicVolume = -10f;
        private static float savedSoundVolume = -10f;

        public void SaveMusicSoundVolume()
        {
            // Copies the current PlayerPrefs levels. Run after SetMusicSoundVolumeTo0, it would
            // save the zeros, since the mute writes 0 to both prefs.
            savedMusicVolume = MusicVolume;
            savedSoundVolume = SoundVolume;
        }

        public void RestoreMusicSoundVolume()
        {
            // Goes through the setters, so the pref is rewritten and the sources rescaled. The
            // saved values are kept, so a second call restores them again.
            if (savedMusicVolume >= 0)
                MusicVolume = savedMusicVolume;
            if (savedSoundVolume >= 0)
                SoundVolume = savedSoundVolume;
        }

        /// <summary>
        /// Sets both volumes to 0, so sounds and tracks started while muted play silent too, until
        /// RestoreMusicSoundVolume brings back the values SaveMusicSoundVolume kept.
        /// </summary>
        public void SetMusicSoundVolumeTo0()
        {
            // Both setters write 0 into PlayerPrefs, so the mute is stored like any user setting.
            MusicVolume = 0f;
            SoundVolume = 0f;
        }
    }
}
