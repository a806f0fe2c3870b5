/*
 * Presents one sound file's on/off state as membership of its name in a configuration collection:
 * reading the state checks Contains, and setting it adds or removes an element.
 */
#region
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Configuration;
using System.Linq;
using System.Windows;
using GarsaLix;
using GarsaLix.Collections;
using GarsaLix.Configuration;
using GarsaLix.Linq;
using GarsaLix.Licensing;
using Microsoft.Win32;
#endregion

namespace GarsaLix.Wpf.Configuration
{
	public class SoundFile
	{
		public SoundFile(string filename, ConfigurationElementCollection<string, SoundFileElement> source)
		{
			Filename = filename;
			_source = source;
		}
		public string Filename { get; private set; }
		public bool IsEnabled
		{
			get
			{
				return _source.Contains(Filename);
			}
			set
			{
				// The guard skips no-op writes, so enabling twice never adds a duplicate element
				// and disabling an absent name never calls Remove.
				if (value != IsEnabled)
				{
					if (value)
					{
						_source.Add(new SoundFileElement(Filename));
					}
					else
					{
						_source.Remove(Filename);
					}
				}
			}
		}
		private ConfigurationElementCollection<string, SoundFileElement> _source;
	}
}
