// Stand-in for DarkTonic.MasterAudio.PlaySoundResult (what a play request answers: the variation that plays).
namespace DarkTonic.MasterAudio
{
    public class PlaySoundResult
    {
        public SoundGroupVariation ActingVariation { get; set; }
    }
}
