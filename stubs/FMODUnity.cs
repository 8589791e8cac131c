// Stand-in for FMOD for Unity: the audio engine is not rebuilt; a one-shot writes its event's path to the console.
namespace FMODUnity
{
    public static class RuntimeManager
    {
        public static void PlayOneShot(string path) => System.Console.WriteLine("PlayOneShot " + path);
    }
}
