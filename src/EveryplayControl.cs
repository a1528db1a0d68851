/*
 * Wraps Everyplay video recording behind two gates: recordEnabled, set by Everyplay's ready event,
 * and turnOnRecording, a user choice saved in PlayerPrefs. initialize must run once to subscribe
 * to that event and load the saved choice. A recording requested before Everyplay is ready is
 * remembered, and RecorderReady is announced when the event arrives. Playback and sharing work
 * only after a recording has been stopped.
 */
using Dratetix;
using UnityEngine;

/// <summary>
/// Control class responsible to manage everyplay video recording.
/// </summary>
public class EveryplayControl : PersistentSingleton<EveryplayControl>
{
	protected bool initialized = false;
	
	protected bool recordEnabled = false;
	protected bool recording			= false;
	protected bool videoRecorded	= false;
	protected bool recordPending = false;
	
	protected bool turnOnRecording = true;
	
	public bool IsRecording 
	{
		get 
		{
			if(!recordEnabled)
			{
				return false;
			}

			// Checked after recordEnabled, so Everyplay is queried only once it has reported
			// readiness.
			return Everyplay.IsRecording ();
		}
	}
	
	public bool IsPaused 
	{
		get 
		{
			if(!recordEnabled)
			{
				return false;
			}

			return Everyplay.IsPaused ();
		}
	}

	public bool VideoRecorded 
	{
		get 
		{
			return videoRecorded;
		}
	}

	public bool CanRecord
	{
		get 
		{
			return recordEnabled && turnOnRecording;
		}
	}

	public bool RecordingTurnedOn 
	{
		get 
		{
			return turnOnRecording;
		}
	}

	public void initialize()
	{
		if(!initialized)
		{
			Everyplay.ReadyForRecording += onReadyForRecording;
			
			if(PlayerPrefs.HasKey("turnOnRecording"))
			{
				turnOnRecording = PlayerPrefs.GetInt("turnOnRecording") == 1 ? true : false;
			}
			else
			{
				turnOnRecording = true;
				PlayerPrefs.SetInt("turnOnRecording", 1);
			}
			
			initialized = true;
		}
	}
	
	public void beginRecording()
	{
		if(recordEnabled && turnOnRecording)
		{
			if(Everyplay.IsRecordingSupported ()
				&& !Everyplay.IsRecording ())
			{
				Everyplay.StartRecording ();
				// Starting a new recording clears this flag, so play and sharing wait until the
				// recording is stopped.
				videoRecorded = false;
			}
		}
		else
		{
			// not ready; keep the request pending until the ready event fires
			recordPending = turnOnRecording;
		}
	}
	
	public void stopRecording()
	{
		if(!recordEnabled || !turnOnRecording)
		{
			return;
		}

		if(Everyplay.IsRecording ())
		{
			Everyplay.StopRecording ();
			videoRecorded = true;	
		}
	}
	
	public void pauseRecording()
	{
		if(!recordEnabled || !turnOnRecording)
		{
			return;
		}

		if(Everyplay.IsRecording ())
		{
			Everyplay.PauseRecording ();
		}
	}
	
	public void resumeRecording()
	{
		if(!recordEnabled || !turnOnRecording)
		{
			return;
		}

		if(Everyplay.IsPaused ())
		{
			Everyplay.ResumeRecording ();
		}
	}
	
	public void play()
	{
		if(recordEnabled && videoRecorded)
		{
			Everyplay.PlayLastRecording ();
		}
	}
	
	public void showSharingDlg()
	{
		if(recordEnabled && videoRecorded)
		{
			Everyplay.ShowSharingModal ();
		}
	}
	
	public void turnOff()
	{
		turnOnRecording = false;
		// Saved immediately so the choice survives restarts; initialize reads it back and defaults
		// to on.
		PlayerPrefs.SetInt("turnOnRecording", 0);
	}
	
	public void turnOn()
	{
		turnOnRecording = true;
		PlayerPrefs.SetInt("turnOnRecording", 1);
	}

	public void setMeta(string key, object value)
	{
		Everyplay.SetMetadata (key, value);
	}
	
	private void onReadyForRecording(bool enabled)
	{
		recordEnabled = enabled;
		
		// This handler does not start recording itself; it only announces RecorderReady and clears
		// the pending request.
		if(recordEnabled && turnOnRecording && recordPending)
		{
			recordPending = false;
			if(MainLogic.Events != null)
			{
				MainLogic.Events.trigger(EventName.RecorderReady, this, true);
			}
		}
	}
}
