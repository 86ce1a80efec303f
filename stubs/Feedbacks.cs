// Stand-in for the Feel feedbacks (MoreMountains.Feedbacks): a player runs its list of feedbacks in
// order or in reverse and remembers how it was played last. There is no audio device: a sound
// feedback records the clip it would play.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    public abstract class MMF_Feedback
    {
        public abstract void Play();
    }

    public class MMF_Player : Component
    {
        public List<MMF_Feedback> FeedbacksList = new List<MMF_Feedback>();

        /// <summary>Null until played; then whether the last play ran top to bottom.</summary>
        public bool? PlayedTopToBottom { get; private set; }

        public void PlayFeedbacks() => PlayFeedbacksTopToBottom();

        public void PlayFeedbacksTopToBottom()
        {
            PlayedTopToBottom = true;
            FeedbacksList.ForEach(f => f.Play());
        }

        public void PlayFeedbacksBottomToTop()
        {
            PlayedTopToBottom = false;
            Enumerable.Reverse(FeedbacksList).ToList().ForEach(f => f.Play());
        }

        public T GetFeedbackOfType<T>() where T : MMF_Feedback => FeedbacksList.OfType<T>().FirstOrDefault();
    }

    public class MMF_MMSoundManagerSound : MMF_Feedback
    {
        public AudioClip[] RandomSfx = new AudioClip[0];
        int sequentialIndex;

        public AudioClip PlayedClip { get; private set; }

        public void SetSequentialIndex(int index) => sequentialIndex = index;
        public void ResetSequentialIndex() => sequentialIndex = 0;
        public override void Play() => PlayedClip = RandomSfx[sequentialIndex];
    }
}
