/*
 * Runs the tutorial level: after Start it spawns up to ParticlesCount particles, one every tenth
 * of a second, at random points inside ParticlesRoot. Once the timeline dispatches
 * ActivateChallenge, Update low-pass filters the accelerometer and treats a big enough jump away
 * from the filtered value, or the CompleteTutorial flag, as a shake. A shake dispatches
 * TutorialComplete and sends every spawned particle to the centre. After the particles' flight
 * time, the challenge processor registered in ActivateChallenge starts reporting completion.
 * ContinueTutorial advances a timeline step before the shake, and after it saves progress and
 * reveals the map.
 */
using System.Collections;
using System.Collections.Generic;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Framework.Animations;
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Gameplay.Challenges;
using com.fenvito.blackbox.Gameplay.Events;
using com.fenvito.blackbox.Gameplay.Levels;
using com.fenvito.blackbox.Gameplay.UI.Dialogs;
using com.fenvito.blackbox.Localization;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Vector3 = UnityEngine.Vector3;

namespace com.fenvito.blackbox.Gameplay.Tutorial
{
    public class TutorialLevel : LevelBase
    {
        private const float AccelerometerUpdateInterval = 1.0f / 60.0f;
        private const float LowPassKernelWidthInSeconds = 1.0f;

        private float _shakeDetectionThreshold = 2.0f;
        private float _lowPassFilterFactor;
        private Vector3 _lowPassValue;
        private bool _tutorialComplete;
        private bool _challengeActivated;
        private bool _challengeComplete;
        private float _particlesAnimationTime;

        private List<TutorialParticle> _particles;

        public IngameBox ChallengeBox;
        public TutorialParticle Particle;
        public RectTransform ParticlesRoot;
        public int ParticlesCount;
        public bool CompleteTutorial;

        protected override void Awake()
        {
            base.Awake();
            TimelineEvents.Subscribe("ActivateChallenge", ActivateChallenge);
            TimelineEvents.Subscribe("ShowDialog", ShowDialog);
            
            foreach (var challenge in  Config.Challenges)
            {
                // Every configured challenge is marked incomplete each time the level wakes, so
                // the tutorial's challenge state starts from scratch.
                Game.DataKeeper.Data.GetChallengeData(challenge.Id).Complete = false;
            }

            // The filter factor equals the update interval, 1/60, so each Update moves the
            // filtered value about 1.7% of the way toward the current reading.
            _lowPassFilterFactor = AccelerometerUpdateInterval;
            // Squared once here because Update compares it with sqrMagnitude, so 2.0 becomes 4.0.
            _shakeDetectionThreshold *= _shakeDetectionThreshold;
            // Seeding with the current reading makes the first delta start near zero instead of
            // the whole raw acceleration.
            _lowPassValue = Input.acceleration;
            _tutorialComplete = false;
            _challengeActivated = false;
            _challengeComplete = false;
            // Read from the prefab so that CompleteChallenge waits as long as each particle's
            // fly-to-centre tween lasts.
            _particlesAnimationTime = Particle.FlyToCenterTime;
            
            _particles = new List<TutorialParticle>();
        }

        protected override void Start()
        {
            base.Start();
            StartCoroutine(InstantiateParticles());
        }

        private IEnumerator InstantiateParticles()
        {
            var waiter = new WaitForSeconds(.1f);

            var rootWidth = ParticlesRoot.rect.width;
            var rootHeight = ParticlesRoot.rect.height;

            // One particle every 0.1 s until ParticlesCount is reached; a shake ends spawning, since
            // Complete only reaches those already in the list.
            while (_particles.Count < ParticlesCount && !_tutorialComplete)
            {
                var particle = Instantiate(Particle, ParticlesRoot);
                // Points are drawn around the root's centre; for example, a root 400 wide gives x
                // in [-200, 200].
                var x = Random.Range(-rootWidth / 2, rootWidth / 2);
                var y = Random.Range(-rootHeight / 2, rootHeight / 2);
                particle.transform.localPosition = new Vector3(x, y);
                particle.Activate();
                _particles.Add(particle);
                
                yield return waiter;
            }
        }

        private void ActivateChallenge()
        {
            _challengeActivated = true;
            // The lambda reads the field each time it runs, not its value now, so it reports true
            // only once CompleteChallenge sets it.
            AddChallengeProcessor(() => _challengeComplete);
        }

        public override void OnLoadingFinished()
        {
            base.OnLoadingFinished();
            GameApplication.Instance.LevelLoader.TransitionGroup.TouchEventsProvider.gameObject.SetActive(false);
        }

        protected override void Update()
        {
            base.Update();
            
            if (_challengeActivated && !_tutorialComplete)
            {
                var acceleration = Input.acceleration;
                // With factor 1/60 the filtered value follows slow tilting, but a sudden shake
                // leaves the raw reading far from it. For example, a delta of (2.1, 0, 0) has
                // sqrMagnitude 4.41, which passes the squared threshold of 4.
                _lowPassValue = Vector3.Lerp(_lowPassValue, acceleration, _lowPassFilterFactor);
                var deltaAcceleration = acceleration - _lowPassValue;
                
                if (deltaAcceleration.sqrMagnitude >= _shakeDetectionThreshold || CompleteTutorial)
                {
                    // Setting the flag first stops this block and particle spawning on later
                    // frames, so completion runs only once.
                    _tutorialComplete = true;
                    TimelineEvents.Dispatch("TutorialComplete");
                    StartCoroutine(CompleteChallenge());
                }
            }
        }

        private IEnumerator CompleteChallenge()
        {
            _particles.ForEach(p => p.Complete());
            // The challenge stays incomplete until the particles have had time to reach the
            // centre.
            yield return new WaitForSeconds(_particlesAnimationTime);
            _challengeComplete = true;
        }

        [UsedImplicitly]
        public void ContinueTutorial()
        {
            // Before the shake each call dispatches one timeline step; after it, the same call
            // finishes the tutorial instead.
            if (!_tutorialComplete)
            {
                TimelineEvents.Dispatch("TutorialStepComplete");
            }
            else
            {
                FinishTutorial();
            }
        }

        private void FinishTutorial()
        {
            // Saved right away so the completed tutorial is kept.
            Game.DataKeeper.Data.InitialTutorialComplete = true;
            Game.DataKeeper.Save();

            ChallengeBox.gameObject.SetActive(false);
            var transitionController = GameApplication.Instance.LevelLoader.TransitionGroup.TransitionController;
            transitionController.Activate();
            transitionController.RevealMap();
            GetComponent<Animator>().enabled = false;
            GameApplication.Instance.Map.Show(true, true);

            EventSystem.Dispatch<TutorialCompleted>();
        }

        private void ShowDialog()
        {
            var dialogConfiguration = new GenericDialogConfiguration()
            {
                Message = MonoSingleton<LocalizationManager>.Instance.GetString("Tutorial.Dialog.NiceJob.Message")
            };

            DialogSystem.ShowGenericDialog(dialogConfiguration, 0f, true);
        }
    }
}
