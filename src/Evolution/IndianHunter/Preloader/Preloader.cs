/*
 * Startup component that shows a cover image and plays a logo sound while the main level loads. It
 * then runs the menu background's Load and marks loading complete. Once complete, it notifies
 * subscribers and runs any queued actions, then removes itself. Awake must run before Start
 * because it builds the image and sets up the audio source. The static Completed flag, event and
 * queue keep their state after the object is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lanvovio.Mobile.UI;
using UnityEngine;
using Evolution.IAP;

namespace Evolution.IndianHunter.Preloader
{
    [RequireComponent(typeof(UIContainer))]
    [RequireComponent(typeof(AudioSource))]
    public class Preloader : MonoBehaviour
    {
        private const string MAIN_LEVEL = "IN_Main";


        public Texture2D Logo;
        public AudioClip LogoSound;
        public Texture2D Cover;
        public Camera MainCamera;
        
        public float CoverShowTime = 1.5f;

        private AudioSource _AudioSource;
        private UIContainer _UIContainer;
        private float _TimeToStop;
        private Image _UIImage;
        
        /// <summary>
        /// Actions passed to Invoke before loading completes wait here. They are drained in FIFO
        /// order after the PreloaderCompleted event fires.
        /// </summary>
        private static readonly Queue<Action> _PreloadCompleteActions = new Queue<Action>();

        private static Action _PreloaderCompleted;
        /// <summary>
        /// Set once loading finishes and never cleared, so any later Invoke runs its action at
        /// once.
        /// </summary>
        private static volatile bool _Completed = false;

        public static event Action PreloaderCompleted
        {
            add { _PreloaderCompleted += value; }
            remove { _PreloaderCompleted -= value; }
        }

        public static bool Completed
        {
            get { return _Completed; }
        }

        public static Camera UIMainCamera
        {
            get;
            private set;
        }

        #region UnityEvents

        private void Awake()
        {
            //Needed to merk them as Singleton, so they never get destroyed 
            DontDestroyOnLoad(transform.gameObject);
            DontDestroyOnLoad(MainCamera.transform.gameObject);

            UIMainCamera = MainCamera;

            //Get UIComponents
            _AudioSource = GetComponent<AudioSource>();
            _UIContainer = GetComponent<UIContainer>();
                       

            // A full-screen cover image that both loading paths reuse. It is disposed when the
            // preloader finishes.
            _UIContainer.AddChild(_UIImage = new Image() { 
                TextureScaleMode = ScaleMode.ScaleAndCrop,
                HAlign = HorizontalAlignment.Center,
                VAlign = VerticalAlignment.Middle,
                Texture = Cover,
                Width = Screen.width,
                Height = Screen.height
            });
            
            _AudioSource.clip = LogoSound;
            _AudioSource.playOnAwake = false;
            _AudioSource.loop = false;
        }

        private void Start()
        {
            // The editor skips the logo sound and cover timing and loads straight away.
            if (Application.isEditor)
            { 
                StartCoroutine(PreloaderLogicEditor());
                return;
            }
        
            _AudioSource.Play();
            Debug.Log(_AudioSource.isPlaying);
            // The sound plays until this time, plus a 0.2 s margin. For example, with a 2.0 s clip
            // started at time 1.0, the stop time is 3.2.
            _TimeToStop = Time.time + LogoSound.length + 0.2f;
            Debug.Log("Setting StopTIme to t+ " + LogoSound.length + 0.2f);
            StartCoroutine(PreloaderLogic());
        }

        private IEnumerator PreloaderLogicEditor()
        {
            MainCamera.backgroundColor = Color.black;
            if (Application.isEditor)
            {
                // In the editor the main level loads synchronously, so the background loads right
                // after it.
                Application.LoadLevel(MAIN_LEVEL);
            }
            else
            {
                yield return Application.LoadLevelAsync(MAIN_LEVEL);
            }
            
            var enu = MenuBackground.Instance.Load();

            foreach (var obj in enu)
            {
                yield return obj;
            }
            _Completed = true;
            MainCamera.clearFlags = CameraClearFlags.Depth;

            var action = _PreloaderCompleted;
            if (action != null)
            {
                try
                {
                    // Each subscriber or queued action runs inside a try block, so one exception
                    // is logged and the rest still run.
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogError(e, this);
                }
            }

            while (_PreloadCompleteActions.Count > 0)
            {
                try
                {
                    _PreloadCompleteActions.Dequeue()();
                }
                catch (Exception e)
                {
                    Debug.LogError(e, this);
                }
            }

            _UIImage.Dispose();
            Destroy(transform.gameObject);
        }

        private IEnumerator PreloaderLogic()
        {
            Debug.Log("Starting PreloaderLogic");
            // The load starts at once but is not awaited here, so it runs during the logo sound
            // and the cover wait.
            var async = Application.LoadLevelAsync(MAIN_LEVEL);

            Debug.Log("Main Level Loaded");

            // This waits for whatever time the logo has left. In the example above, a coroutine
            // starting at 1.0 waits about 2.2 s.
            yield return new WaitForSeconds(_TimeToStop - Time.time);

            Debug.Log("Audio Source STopped");

            _AudioSource.Stop();
            
            Debug.Log("Trying to Show Cover");
            
            _UIImage.Texture = Cover;
            _UIImage.TextureScaleMode = ScaleMode.ScaleAndCrop;

            Debug.Log("Cover Asigned");
            
            MainCamera.backgroundColor = Color.black;

            // The cover stays up for CoverShowTime seconds, 1.5 by default, before the loop checks
            // whether the main level is done.
            yield return new WaitForSeconds(CoverShowTime);

            while (!async.isDone)
            {
                yield return async;
            }

            Debug.Log("Menu has been loaded, load background now");

            // The background loads only once the main level is loaded, because it may replace or
            // add to that scene.
            var enu = MenuBackground.Instance.Load();

            foreach (var obj in enu)
            {
                yield return obj;
            }
			
            // Product data is requested only after the main level and background have loaded.
            IAPManager.Instance.requestAllProductData();

            // Completed is set before the event fires and the queue drains. An Invoke made from
            // inside a handler then runs at once instead of being queued behind the drain.
            _Completed = true;
            // Each colour component is a byte value divided by 255, which maps it into the 0 to 1
            // range Color expects.
            MainCamera.backgroundColor = new Color(0x31 / 255f, 0x4d / 255f, 0x79 / 255f, 5 / 255f);
            // With Depth clear flags the camera stops painting its background colour. The scenes
            // loaded behind it then show through.
            MainCamera.clearFlags = CameraClearFlags.Depth;

            Debug.Log("Background loading completed");

            var action = _PreloaderCompleted;
            if (action != null)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogError(e, this);
                }
            }

            while (_PreloadCompleteActions.Count > 0)
            {
                try
                {
                    _PreloadCompleteActions.Dequeue()();
                }
                catch (Exception e)
                {
                    Debug.LogError(e, this);
                }
            }

            _UIImage.Dispose();
            Destroy(transform.gameObject);
        }

        

        #endregion

        public static void Invoke(Action action)
        {
            // If loading has already completed, the action runs at once, and any exception it
            // throws goes back to the caller. Otherwise the action is queued until completion.
            if (_Completed)
            {
                action();
                return;
            }

            _PreloadCompleteActions.Enqueue(action);
        }

        public static bool IsIPhone5()
        {
            // Only an exact landscape 1136 by 640 resolution matches. A portrait 640 by 1136
            // screen returns false.
            return Screen.width == 1136 && Screen.height == 640;
        }

        public static bool IsIPhone4S()
        {
            // Only an exact landscape 960 by 640 resolution matches.
            return Screen.width == 960 && Screen.height == 640;
        }
    }
}
