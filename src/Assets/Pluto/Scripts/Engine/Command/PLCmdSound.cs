/*
 * Plays a sound effect clip once per wake. The clip is found by alias in the owner unit's alias
 * table and cached. The audio source is chosen on the first tick: a pitch of exactly 1 shares
 * Director.SoundManager.MainSource, and any other pitch adds an AudioSource to this object. The
 * playback volume is the master volume times the SE volume times this command's volume.
 */
using System;
using UnityEngine;

namespace Pluto
{
	namespace Engine
	{
		//---------------------------------------------------------------------------
		/// <summary>
		/// PLCmdSound
		/// </summary>
		//---------------------------------------------------------------------------
		public class PLCmdSound : PLCmdBase
		{
			/// <summary>
			/// Chosen lazily in Tick; once chosen, it is never switched even if Pitch changes
			/// later.
			/// </summary>
			private AudioSource	_source = null;
			
			[SerializeField]
			private	string		_aliasName = string.Empty;
			/// <summary>
			/// Filled from the alias table on the first wake that finds it; setting Clip from
			/// outside skips the lookup.
			/// </summary>
			private AudioClip _clip = null;
			
			[Range(0.0f, 1.0f)]
			[SerializeField]
			private	float		_volume = 1.0f;
			
			[Range(0.0f, 10.0f)]
			[SerializeField]
			private	float		_pitch = 1.0f;
			
			//---------------------------------------------------------------------------
			/// <summary>
			/// コマンド名.
			/// </summary>
			//---------------------------------------------------------------------------
			public override string CommandName
			{
				get {
					return "sound";
				}
			}
			
			//---------------------------------------------------------------------------
			/// <summary>
			/// コマンド説明.
			/// </summary>
			//---------------------------------------------------------------------------
			public override string Desciption
			{
				get {
					return "play sound effect command.";
				}
			}
			
			//---------------------------------------------------------------------------
			/// <summary>
			/// SEのエイリアス名.
			/// </summary>
			//---------------------------------------------------------------------------
			public string AliasName
			{
				get {
					return _aliasName;
				}
				set {
					_aliasName = value;
				}
			}

			//---------------------------------------------------------------------------
			/// <summary>
			/// ボリューム
			/// </summary>
			//---------------------------------------------------------------------------
			public float Volume
			{
				get {
					return _volume;
				}
				set {
					_volume = value;
				}
			}

			//---------------------------------------------------------------------------
			/// <summary>
			/// ピッチ
			/// </summary>
			//---------------------------------------------------------------------------
			public float Pitch
			{
				get {
					return _pitch;
				}
				set {
					_pitch = value;
				}
			}

			//---------------------------------------------------------------------------
			public AudioClip Clip {
				get {
					return _clip;
				}
				set {
					_clip = value;
				}
			}
			
			//=========================================================================
			// mono
			//=========================================================================
			//---------------------------------------------------------------------------
			/// <summary>
			/// Ctrl
			/// </summary>
			//---------------------------------------------------------------------------
			protected override void Awake()
			{
                base.Awake();

                return;
			}

			//---------------------------------------------------------------------------
			/// <summary>
			/// Ctrl
			/// </summary>
			//---------------------------------------------------------------------------
			protected override void Start()
			{
				return;
			}

			//---------------------------------------------------------------------------
			/// <summary>
			/// Ctrl
			/// </summary>
			//---------------------------------------------------------------------------
			protected override void Update()
			{
				return;
			}

			//---------------------------------------------------------------------------
			/// <summary>
			/// Update
			/// </summary>
			//---------------------------------------------------------------------------
			public override bool Tick(float dt)
			{
				if (base.Tick(dt) != true) {
					return false;
				}
				
				// The source is chosen before the wake check, on every tick until one is set, so
				// it is usually ready by the time the command wakes.
				if (_source == null) {
					if (_pitch == 1.0f) {
						_source = Director.SoundManager.MainSource;
					}
					else {
						_source = gameObject.AddComponent<AudioSource>();
					}
				}

                //	リクエスト受け付け状態ならば
				if (IsRunning == true && IsWakeUp == false) {
					IsWakeUp = true;
					
					UnityEngine.Object obj = null;
					// A missing alias is not logged and simply leaves the clip null, so nothing
					// plays.
					if (_clip == null) {
						var aliases = OwnerUnit.Aliases.GetTable();
						if(aliases.TryGetValue(_aliasName, out obj) == true ) {
							_clip = obj as AudioClip;
						}
					}
					// An inactive or disabled source also skips playback, and the wake is still
					// used up.
					if (_source != null && _source.isActiveAndEnabled == true && _clip != null ) {
						var ch = Director.GameData;
						// Example: master 0.8, SE 0.5 and _volume 1.0 give 0.4.
						float vol =  ch.MasterVolume * ch.SEVolume * _volume;
						// Pitch is written just before each play, so the shared main source is set
						// to 1 whenever it is used.
						_source.pitch = _pitch;
                        _source.PlayOneShot( _clip, vol );
					}
				}
				
				return true;
			}
		}
	}
}
