// Stand-in for the Windows speech engine (System.Speech), which Mono lacks: only the members
// OrderSpeaker calls. Speak writes the phrase, with the voice and rate, as one line to the console
// instead of to the audio device.
namespace System.Speech.Synthesis
{
    public class SpeechSynthesizer : IDisposable
    {
        private string voice;

        public int Volume { get; set; }
        public int Rate { get; set; }

        public void SetOutputToDefaultAudioDevice()
        {
        }

        public void SelectVoice(string name) => voice = name;

        public void Speak(string textToSpeak) => Console.WriteLine($"SPEECH ({voice}, rate {Rate}): {textToSpeak}");

        public void Dispose()
        {
        }
    }
}
