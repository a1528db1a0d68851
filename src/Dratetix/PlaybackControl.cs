/*
 * Plays a music track divided into time ranges loaded from an XML resource. Within a looping
 * range, playback loops until a PlaybackTransit event asks it to move on. Update watches the audio
 * time and, at a range's end, either advances to the next range (wrapping to the first) or seeks
 * back to the range's begin. Advancing changes only the range index; the audio keeps playing from
 * where it is.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Dratetix
{
	public class PlaybackControl : MonoBehaviour
	{
		public class PlaybackRange
		{
			public string name;
			public float begin;
			public float end;
			public bool looping;
			
			public bool needTransit;
			
			public PlaybackRange(XNode desc)
			{
				foreach(XNode node in desc.children)
				{
					switch(node.name)
					{
					case "name":
						name = node.content;
						break;
					case "begin":
						// Invariant culture keeps decimal points parsing the same under any device
						// locale. Child names other than the four here are ignored.
						begin = float.Parse(node.content, System.Globalization.CultureInfo.InvariantCulture);
						break;
					case "end":
						end = float.Parse(node.content, System.Globalization.CultureInfo.InvariantCulture);
						break;
					case "looping":
						this.looping = bool.Parse(node.content);
						break;
					}
				}
			}
			
			public void reset()
			{
				// Only looping ranges drop a pending transit request; non-looping ranges advance
				// regardless of it.
				if(looping)
				{
					needTransit = false;
				}
			}
		};

		public AudioSource music;
		protected int range;
		
		protected bool isPlaying = false;

		protected List<PlaybackRange> ranges;
		
		public PlaybackControl()
		{
		}
		
		public void initialize(string xml)
		{
			ranges = new List<PlaybackRange>();
			
			TextAsset asset = Resources.Load(xml, typeof(TextAsset)) as TextAsset;
			// The resource must be a TextAsset whose XML has a playback element; each child of
			// that element becomes one range, in document order.
			XNode parent = XmlParser.parse(asset.text, "playback");

			foreach(XNode node in parent.children)
			{
				ranges.Add(new PlaybackRange(node));
			}
			
			Resources.UnloadAsset(asset);
			
			registerEvents();
			
			range = 0;
		}

		public void play()
		{
			music.Play();
			isPlaying = true;
		}
		
		public void pause()
		{
			music.Pause();
		}
		
		public void resume()
		{
			music.Play();
		}
		
		public void stop()
		{
			music.Stop();
			isPlaying = false;
		}
		
		public void reset()
		{
			foreach(PlaybackRange range in ranges)
			{
				range.reset();
			}
			
			range = 0;
		}
		
		void Update()
		{
			if(MainLogic.getInstance().GameRunning && isPlaying && music.time >= ranges[range].end)
			{
				if(!ranges[range].looping)
				{
					nextRange();
				}
				else if(ranges[range].needTransit)
				{
					nextRange();
				}
				else
				{
					music.time = ranges[range].begin;
				}
			}
		}

		private void registerEvents()
		{
			MainLogic.Events.register(EventName.PlaybackTransit, setTransition);
		}
		
		private void nextRange()
		{
			range++;
			if(range >= ranges.Count)
			{
				range = 0;
			}
		}
		
		private void setTransition(object sender, object args)
		{
			ranges[range].needTransit = true;
		}
	}
}
