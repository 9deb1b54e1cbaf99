/*
 * Plays a sound stream through an AudioTrack after reading the whole stream into memory.
 */
namespace EasyEntry.Droid.Services
{
  using Core.Services;

  using System.IO;

  using Android.Media;

  using Application = Android.App.Application;
  using Stream = System.IO.Stream;

  public class MediaService :
    BaseMediaService
  {
    byte[] buffer;
    AudioTrack track;

    protected override void PlaySound(Stream s)
    {
      using (BinaryReader br = new BinaryReader(s))
      {
        // Requires a stream with a known Length, since the byte count comes from it.
        this.buffer = br.ReadBytes((int)s.Length);
      }

      // The bytes are played as raw 44.1 kHz stereo 16-bit PCM with no header parsing, so any
      // header in the data is played as sound too.
      // The previous sound's track is released before the next one is made, so one track at most
      // stays open.
      if (this.track != null)
      {
        this.track.Release();
      }

      this.track = new AudioTrack(
          // Stream type
          Android.Media.Stream.Music,
          // Frequency
          44100,
          // Mono or stereo
          ChannelOut.Stereo,
          // Audio encoding
          Android.Media.Encoding.Pcm16bit,
          // Length of the audio clip.
          this.buffer.Length,
          // Mode. Stream or static.
          AudioTrackMode.Stream);

      // In stream mode, playback is started first and then fed; Write sends the whole buffer.
      track.Play();
      track.Write(buffer, 0, buffer.Length);
    }
  }
}
