using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Media;
using Android.OS;
using Android.Runtime;


using IXInterface;

using Shared;
using Shared.Sounds;

namespace AirWare.UI.Util
{
	class TonePlayer : Java.Lang.Object, SoundPool.IOnLoadCompleteListener, INotificationService
	{
		/// <summary>
		/// Declared but not referenced by any method in this class.
		/// </summary>
		const int _DEFAULT_DURATION = 500;
		Vibrator _vibrator;
		SoundPool _soundPool;
		Context _context;

		Resources _resources;
		MediaPlayer _silentPlayer = null; //silent sound player used for reducing the audio delay. 
		MediaPlayer _mediaPlayer = null;

		/// <summary>
		/// Set and cleared only inside the background vibration task, so a Vibrate call made while
		/// a pattern is running does nothing and is not queued; only numRepeats 0 still stops a
		/// looped vibration.
		/// </summary>
		bool singleVibrateEvent = false;

		/// <summary>
		/// Token source of the running looped vibration, cancelled by Vibrate with numRepeats 0.
		/// </summary>
		CancellationTokenSource _vibrateTokenSource = null;

		/// <summary>
		/// Next handle given to a looped task; handles are never reused.
		/// </summary>
		int _nextHandle = 0;

		/// <summary>
		/// Maps each alert to the SoundPool sample ID returned by Load, which differs from the raw
		/// resource ID.
		/// </summary>
		Dictionary<AlertSound, int> _soundsNew = new Dictionary<AlertSound, int>();
		/// <summary>
		/// Row layout is {AlertSound value, raw resource ID}; AddSoundsToSoundPool reads column 0
		/// as the key and column 1 as the resource.
		/// </summary>
		int[,] _soundIds;
		/// <summary>
		/// Key is the handle returned by the Play methods; Cancel looks it up here to stop a
		/// looping task.
		/// </summary>
		Dictionary<int, Tuple<Task, CancellationTokenSource>> _loopedTasks = new Dictionary<int, Tuple<Task, CancellationTokenSource>>();

		float _volume = 1.0f;

		public TonePlayer() { }

		public TonePlayer(Context context)
		{
			_resources = context.Resources;
			_context = context;

			InitResources(context);

			_vibrator = (Vibrator)context.GetSystemService(Context.VibratorService);
			// Replaces the Java object's handle with the context's handle for this wrapper.
			Handle = context.Handle;
		}

		public TonePlayer(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner)
		{
		}

		/// <summary>
		/// Hides the inherited Java.Lang.Object.Handle, so code typed as TonePlayer sees the
		/// context handle stored by the constructor.
		/// </summary>
		public new IntPtr Handle { get; private set; }

		private void InitResources(Context context)
		{
			// Order matters: _soundIds must be filled before the pool loads, and the pool must
			// exist before Load is called.
			GetSoundResources();
			MakeSoundPool();
			AddSoundsToSoundPool();
			StartSilentPlayer(); //Add silent sound file.
		}

		public void StartSilentPlayer()
		{
			//Create and start the silent player that keeps the audio player always ready to playback.
			//Without silent sound playing, the beginning audio is clipped...a bug in the Xamarin SoundPool implementation.

			if (_silentPlayer == null)
			{
				_silentPlayer = CreateMediaPlayer(Resource.Raw.silence2);
				if (_silentPlayer != null)
				{
					_silentPlayer.Looping = true;
					_silentPlayer.Start();
				}
			}
		}

		/// <summary>
		/// Releases both the silent looping player and the file player; callers must call
		/// StartSilentPlayer again before audio is primed.
		/// </summary>
		public void StopSilentPlayer()
		{
			if (_silentPlayer != null)
			{
				try
				{
					_silentPlayer.Stop();
					_silentPlayer.Reset();
					_silentPlayer.Release();
					_silentPlayer = null;
				}
				catch
				{
					// The field is cleared even when Stop, Reset or Release throws, so the next
					// StartSilentPlayer builds a new player.
					_silentPlayer = null;
				}
			}

			if(_mediaPlayer != null)
			{
				try
				{
					_mediaPlayer.Stop();
					_mediaPlayer.Reset();
					_mediaPlayer.Release();
					_mediaPlayer = null;
				}
				catch
				{
					_mediaPlayer = null;
				}
			}
		}

		private void AddSoundsToSoundPool()
		{
			//Add all sounds to pool.
			for (int i = 0; i <= _soundIds.GetUpperBound(0); i++)
			{
				// Load runs asynchronously, so a Play issued before loading finishes may be
				// silent. A duplicate alert key overwrites the earlier sample ID.
				_soundsNew[(AlertSound)_soundIds[i, 0]] = _soundPool.Load(_context, _soundIds[i, 1], 1);
			}
		}

		private MediaPlayer CreateMediaPlayer(int soundId)
		{
			AssetFileDescriptor sound = _resources.OpenRawResourceFd(soundId);

			MediaPlayer player = new MediaPlayer();
			player.SetAudioStreamType(global::Android.Media.Stream.Notification);
			player.SetVolume(_volume, _volume);

			try
			{
				player.SetDataSource(sound.FileDescriptor, sound.StartOffset, sound.Length);
				player.Prepare();
			}
			catch (Exception e)
			{
				SollazaLogger.WriteLine(e.Message);
				// Returns null on a data-source or prepare failure; StartSilentPlayer checks for
				// this.
				return null;
			}

			return player;
		}

		private void MakeSoundPool()
		{
			SoundPool.Builder poolBuilder = new SoundPool.Builder();
			// At most two SoundPool streams play at once, so a third overlapping Play can stop one
			// of them.
			poolBuilder.SetMaxStreams(2);

			AudioAttributes aab = new AudioAttributes.Builder().SetUsage(AudioUsageKind.Notification).Build();
			poolBuilder.SetAudioAttributes(aab);

			_soundPool = poolBuilder.Build();
			_soundPool.SetOnLoadCompleteListener(this);
		}

		private void GetSoundResources()
		{
			_soundIds = new int[,]
			{
				{(int)AlertSound.Beep, Resource.Raw.beep},
				{(int)AlertSound.Processing1, Resource.Raw.beep},
				{(int)AlertSound.Simple, Resource.Raw.FREQ_2K4},
				{(int)AlertSound.WarningTones, Resource.Raw.FREQ_2K4},
				{(int)AlertSound.InterferenceAlert, Resource.Raw.FREQ_3K1},
				{(int)AlertSound.LowBattery,  Resource.Raw.FREQ_2K9},
				{(int)AlertSound.OutOfRange, Resource.Raw.FREQ_K471},
				{(int)AlertSound.LostRFLink, Resource.Raw.FREQ_K117},
				{(int)AlertSound.MixerMode,Resource.Raw.FREQ_2K4},
				{(int)AlertSound.AssiACTTeleRevC, Resource.Raw.FREQ_2K9},
				{(int)AlertSound.AssiACTTeleRevE, Resource.Raw.FREQ_2K9},
				{(int)AlertSound.AssiACTTeleRevJ, Resource.Raw.FREQ_1K9},
				{(int)AlertSound.SpaceInspireTeleRevA, Resource.Raw.FREQ_3K1},
				{(int)AlertSound.SpaceInspireTeleRevE, Resource.Raw.FREQ_3K1},
				{(int)AlertSound.ThrottleHigh, Resource.Raw.Ding},
				{(int)AlertSound.ThreeToneChime, Resource.Raw.ThreeToneChime},
				{(int)AlertSound.ThrottleHighWithSilence, Resource.Raw.ThrottleHighWithSilence},
				{(int)AlertSound.AlertCallEntry, Resource.Raw.FREQ_1K4},
				{(int)AlertSound.ResetToFactoryAlert, Resource.Raw.FREQ_K742},
				{(int)AlertSound.StartUp, Resource.Raw.DX9_Audio_intro }
			};
		}

		public void OnLoadComplete(SoundPool soundPool, int sampleId, int status)
		{
		}

		public void Cancel(int ID)
		{
			if (_loopedTasks.ContainsKey(ID))
			{
				_loopedTasks[ID].Item2.Cancel();
				_loopedTasks.Remove(ID);
			}
		}
		/// <summary>
		/// numRepeats 0 cancels vibration, -1 vibrates until cancelled, and any other value
		/// vibrates once. Always returns -1, so a looping vibration cannot be cancelled through
		/// Cancel.
		/// </summary>
		public int Vibrate(int numRepeats = 1, int DefaultVibrate = 200)
		{
			var tokenSource = new CancellationTokenSource();
			var ct = tokenSource.Token;

			if (numRepeats == 0 && _vibrateTokenSource != null)
			{
				_vibrateTokenSource.Cancel();
				_vibrateTokenSource = null;
				_vibrator.Cancel();
			}

			if (singleVibrateEvent == false)
			{
				if (numRepeats == -1)
				{
					_vibrateTokenSource = tokenSource;
				}
				var vibrator = Task.Factory.StartNew(() =>
				{
					singleVibrateEvent = true;
					if (numRepeats == 0)
					{
						_vibrator.Cancel();
					}
					else if (numRepeats == -1)
					{
						_vibrator.Vibrate((long)DefaultVibrate);
						while (!ct.IsCancellationRequested)
						{
							// Waiting exactly the vibration length makes the pulses back to back;
							// for example, the 200 ms default restarts a 200 ms pulse every 200
							// ms.
							Task.Delay(DefaultVibrate).Wait();
							_vibrator.Vibrate((long)DefaultVibrate);
						}
					}
					else
					{
						_vibrator.Vibrate((long)DefaultVibrate);
					}
					singleVibrateEvent = false;
				}, ct);
			}
			return -1;
		}
		/// <summary>
		/// numRepeats -1 loops on a background task and returns a handle for Cancel; otherwise the
		/// call blocks the caller for (numRepeats-1)*140 ms and returns -1.
		/// </summary>
		public int PlayTone(AlertSound tone, int numRepeats = 1)
		{
			int handle = -1;

			//check for sound's existence and avoid potential crash.
			if (tone == AlertSound.NotDefined)
			{
				return handle;
			}

			if (numRepeats == -1)
			{
				var tokenSource = new CancellationTokenSource();
				var ct = tokenSource.Token;

				var soundTask = Task.Factory.StartNew(() =>
				{
					while (!ct.IsCancellationRequested) //make it loop.
					{
						PlaySound(tone);
						//Wait a bit
						Task.Delay(140).Wait();
					}
				}, ct);
				// Each loop gets a new handle that is never reused, so it cannot overwrite a live
				// entry in the dictionary.
				handle = _nextHandle++;
				_loopedTasks[handle] = new Tuple<Task, CancellationTokenSource>(soundTask, tokenSource);
			}
			else
			{
				PlaySound(tone);

				for (int i = 0; i < numRepeats - 1; i++) //number of time to loop the sound.
				{
					//Wait a bit
					Task.Delay(140).Wait();

					PlaySound(tone);
				}
			}
			return handle;
		}
		public int PlayTone(string toneFile, int numRepeats = 1)
		{
			int handle = -1;

			//check for sound's existence and avoid potential crash.
			if (!System.IO.File.Exists(toneFile))
			{
				return handle;
			}

			if (numRepeats == -1)
			{
				var tokenSource = new CancellationTokenSource();
				var ct = tokenSource.Token;

				var soundTask = Task.Factory.StartNew(() =>
				{
					while (!ct.IsCancellationRequested) //make it loop.
					{
						PlaySound(toneFile);
						//Wait a bit
						Task.Delay(140).Wait();
					}
				}, ct);
				handle = _nextHandle++;
				_loopedTasks[handle] = new Tuple<Task, CancellationTokenSource>(soundTask, tokenSource);
			}
			else
			{
				PlaySound(toneFile);

				for (int i = 0; i < numRepeats - 1; i++) //number of time to loop the sound.
				{
					//Wait a bit
					Task.Delay(140).Wait();

					PlaySound(toneFile);
				}
			}
			return handle;
		}

		private void PlaySound(AlertSound tone)
		{
			// An alert with no row in _soundIds (trim click, throttle cut, the volume test tone)
			// has no sample: like NotDefined, it plays nothing.
			if (_soundsNew.TryGetValue(tone, out int sample))
				_soundPool.Play(sample, _volume, _volume, 0, 0, 1.0f);
		}

		/// <summary>
		/// Reuses a single MediaPlayer, so a new file stops whatever file is playing; on failure
		/// the player is dropped and recreated on the next call.
		/// </summary>
		private void PlaySound(string tone)
		{
			try
			{
				if (_mediaPlayer == null)
				{
					_mediaPlayer = new MediaPlayer();
					_mediaPlayer.SetAudioStreamType(global::Android.Media.Stream.Notification);
				}

				_mediaPlayer.SetVolume(_volume, _volume);
				// Reset must come before SetDataSource, because a MediaPlayer can only take a data
				// source from the idle state.
				_mediaPlayer.Reset();
				_mediaPlayer.SetDataSource(tone);
				_mediaPlayer.Prepare();
				_mediaPlayer.Start();
			}
			catch (Exception e)
			{
				_mediaPlayer = null;
				SollazaLogger.WriteLine(e.Message);
			}

		}

		/// <summary>
		/// The looped form repeats every 100 ms, not the 140 ms PlayTone uses; any other numRepeats
		/// value plays and vibrates once.
		/// </summary>
		public int PlayToneAndVibrate(AlertSound tone, int numRepeats, int DefaultVibrate = 200)
		{
			if (tone == AlertSound.NotDefined)
			{
				return -1; //no sounds played.
			}

			var tokenSource = new CancellationTokenSource();
			var ct = tokenSource.Token;

			var soundTask = Task.Factory.StartNew(() =>
			{
				if (numRepeats == -1)
				{
					while (!ct.IsCancellationRequested) //make it loop.
					{
						_vibrator.Vibrate((long)DefaultVibrate);
						PlaySound(tone);
						//Wait a bit
						Task.Delay(100).Wait();
					}
				}
				else
				{
					_vibrator.Vibrate((long)DefaultVibrate);
					_soundPool.Play(_soundsNew[tone], _volume, _volume, 0, 0, 1.0f);
				}
			}, ct);

			int handle = -1;
			if (numRepeats == -1)
			{
				handle = _nextHandle++;
				_loopedTasks[handle] = new Tuple<Task, CancellationTokenSource>(soundTask, tokenSource);
			}
			return handle;
		}
		public int PlayToneAndVibrate(string toneFile, int numRepeats, int DefaultVibrate = 200)
		{
			//check for sound's existence and return No sound played if not valid path.
			if (!System.IO.File.Exists(toneFile))
			{
				return -1;
			}

			var tokenSource = new CancellationTokenSource();
			var ct = tokenSource.Token;

			var soundTask = Task.Factory.StartNew(() =>
			{
				if (numRepeats == -1)
				{
					while (!ct.IsCancellationRequested) //make it loop.
					{
						_vibrator.Vibrate((long)DefaultVibrate);
						PlaySound(toneFile);
						//Wait a bit
						Task.Delay(100).Wait();
					}
				}
				else
				{
					_vibrator.Vibrate((long)DefaultVibrate);
					PlaySound(toneFile);
				}
			}, ct);

			int handle = -1;
			if (numRepeats == -1)
			{
				handle = _nextHandle++;
				_loopedTasks[handle] = new Tuple<Task, CancellationTokenSource>(soundTask, tokenSource);
			}
			return handle;
		}

		/// <summary>
		/// Set the volume
		/// </summary>
		/// <param name="volume">volume (0.0 through 1.0)</param>
		/// <returns>error code (0 = no error)</returns>
		public int SetVolume(float volume)
		{
			// Values outside 0..1 reset the volume to full rather than being clamped; for example,
			// 1.5 gives 1.0 and -0.2 also gives 1.0. The new value applies only to later Play
			// calls.
			_volume = (volume >= 0f && volume <= 1f ? volume : 1.0f);
			return 0;
		}

		/// <summary>
		/// get the current volume
		/// </summary>
		/// <returns>Volume in the range 0 through 1</returns>
		public float Volume()
		{
			return _volume;
		}
	}
}
