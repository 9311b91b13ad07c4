/*
 * Lazily created singleton that shows "fun fact" pop-up windows with IMGUI. AddFact places a
 * 256×128 rect at a random on-screen position, queues a FunFactPopup and plays an appear sound at
 * the main camera. OnGUI draws every popup on each GUI event. A popup's close button sets
 * MarkedForDeletion, OnGUI turns that into needsCleaning, and the next Update rebuilds the list
 * without marked popups, so the list is not changed while OnGUI iterates it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FunFactController : MonoBehaviour
{
    private static FunFactController    _instance;

    public AudioClip                AppearSound;

    /// <summary>
    /// When no instance exists, this creates a new GameObject carrying the component; that
    /// component's Awake then loads the appear sound.
    /// </summary>
    public static FunFactController Instance
    {
        get
        {
            if ( _instance == null )
            {
                var go          = new GameObject( "FunFactController" );
                _instance       = go.AddComponent<FunFactController>();
            }

            return _instance;
        }
    }

    private List<FunFactPopup> ActivePopups = new List<FunFactPopup>();

    [Serializable]
    public class FunFact
    {
        public string TitleText;
        public string BodyText;
    }

    public class FunFactPopup
    {
        public FunFact      Fact;
        public Rect         WindowRect;
        private Rect        FullRect;
        public bool         MarkedForDeletion;
        private int         ID;
        private float       animT;
        
        public FunFactPopup( Rect rect )
        {
            FullRect        = rect;
            WindowRect      = new Rect( rect );
            // Each popup starts as a 16×16 window and grows to FullRect inside Draw.
            WindowRect.width    = 16;
            WindowRect.height   = 16;
            
            // GUI.Window tells windows apart by this ID, so each popup draws a random one from 100
            // upwards.
            ID      = UnityEngine.Random.Range( 100, int.MaxValue );
        }

        public void Draw()
        {
            // A null title falls back to "Fun Fact".
            var title       = Fact.TitleText ?? "Fun Fact";

            if ( animT < 1f )
            {
                // OnGUI runs for each GUI event; the frame's time is added at its repaint alone.
                if ( Event.current.type == EventType.Repaint )
                    animT           += Time.deltaTime;
                // animT counts seconds, so growth takes about one second; at animT 0.5 a 256×128
                // rect is drawn at 136×72.
                WindowRect.width    = Mathf.Lerp( 16, FullRect.width, animT );
                WindowRect.height   = Mathf.Lerp( 16, FullRect.height, animT );
            }

            // GUI.Window returns the possibly dragged rect, and keeping it makes the new position
            // persist.
            WindowRect      = GUI.Window( ID, WindowRect, DoMyWindow, title );
        }

        void DoMyWindow( int windowID )
        {
            // Window-local coordinates: a 16×16 button in the top-right corner of the current
            // width.
            var closeButton     = new Rect( WindowRect.width - 16, 0, 16, 16 );
            if ( GUI.Button( closeButton, "X" ) )
            {
                MarkedForDeletion   = true;
            }

            GUILayout.Label( Fact.BodyText );

            GUI.DragWindow();
        }
    }

    private void Awake()
    {
        AppearSound     = Resources.Load<AudioClip>( "Sound/commentary_popup_alt" );
    }

    public void AddFact( FunFact fact )
    {
        var rect    = new Rect( 0, 0, 256, 128 );
        // The random range keeps the full 256×128 window inside the screen.
        rect.x      = UnityEngine.Random.Range( 0f, Screen.width - rect.width );
        rect.y      = UnityEngine.Random.Range( 0f, Screen.height - rect.height );
        
        var popup   = new FunFactPopup( rect )
        {
            Fact    = fact,
        };
        ActivePopups.Add( popup );
        
        if ( AppearSound != null )
        {
            AudioSource.PlayClipAtPoint( AppearSound, Camera.main.transform.position, 100f );
        }
    }

    public void AddFact( string title, string body )
    {
        var fact    = new FunFact()
        {
            BodyText    = body,
            TitleText   = title,
        };

        AddFact( fact );
    }

    private bool needsCleaning;

    private void Update()
    {
        if ( needsCleaning )
        {
            // Builds a fresh list rather than removing items in place.
            var newPopups = new List<FunFactPopup>();
            foreach ( var funFactPopup in ActivePopups )
            {
                if ( !funFactPopup.MarkedForDeletion )
                {
                    newPopups.Add( funFactPopup );
                }
            }

            ActivePopups    = newPopups;
            needsCleaning   = false;
        }
    }

    void OnGUI()
    {
        foreach ( var funFactPopup in ActivePopups )
        {
            funFactPopup.Draw();

            if ( funFactPopup.MarkedForDeletion )
            {
                needsCleaning   = true;
            }
        }
    }
}
