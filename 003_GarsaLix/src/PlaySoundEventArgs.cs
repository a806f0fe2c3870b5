/*
 * Event data that carries the name of a sound file, set once when the object is built.
 */
using System;

namespace GarsaLix
{
    public class PlaySoundEventArgs : EventArgs
    {
        public string Filename { get; private set; }
        public PlaySoundEventArgs(string filename)
        {
            this.Filename = filename;
        }
    }
}
