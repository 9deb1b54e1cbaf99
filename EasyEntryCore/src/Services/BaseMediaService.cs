/*
 * Plays a sound packaged as an embedded resource of the core assembly, and leaves playing the
 * stream to a platform subclass.
 */
using System.IO;
using System.Linq;
using System.Reflection;

namespace EasyEntry.Core.Services
{
    public abstract class BaseMediaService : IMediaService
    {
        protected abstract void PlaySound(Stream s);

        public void PlaySound(string name)
        {
            var assembly = typeof(BaseMediaService).GetTypeInfo().Assembly;
            // Matches by suffix, so "Ding.wav" finds any resource name ending that way. The first
            // match wins, and with no match or no stream nothing plays.
            var resName = assembly.GetManifestResourceNames().FirstOrDefault(rn => rn.EndsWith(name));

            if (!string.IsNullOrWhiteSpace(resName))
            {
                var s = assembly.GetManifestResourceStream(resName);
                if (s != null)
                {
                    PlaySound(s);
                }
            }
        }
    }
}
