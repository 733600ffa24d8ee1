/*
 * Speaks a phrase aloud through the default audio device with a fixed voice, full volume and the
 * configured rate, and logs any failure instead of throwing.
 */
using System.Speech.Synthesis;
using System.Threading.Tasks;

namespace LormeDor.Front.Plugin.VoiceOrderStatus
{
    public class OrderSpeaker
    {
        public static Task Speak(string phraseToSay)
        {
            try
            {
                using (SpeechSynthesizer synthesizer = new SpeechSynthesizer())
                {
                    synthesizer.SetOutputToDefaultAudioDevice();
                    
                    synthesizer.SelectVoice("Microsoft Zira Desktop");

                    synthesizer.Volume = 100;
                    synthesizer.Rate = Properties.Settings.Default.SpeechRate;
                    // Blocks until speech ends, so the returned task is always already completed;
                    // null becomes empty text.
                    synthesizer.Speak(phraseToSay ?? "");
                }
            }
            catch (System.Exception exception)
            {
                // This also catches a failure to select the named voice when it is not installed.
                Resto.Front.Api.PluginContext.Log.Error(exception.Message + "\n" + exception.StackTrace);
            }

            return Task.CompletedTask;
        }
    }
}
