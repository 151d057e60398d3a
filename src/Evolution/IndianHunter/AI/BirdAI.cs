/*Das Skript erstellt bis zu fünf Flugbahnen in beliebiger Anzahl von Wegpunkten, 
die das Tier der Reihe nach abfliegt. Sobald es die Reihe durch hat, wird per 
Zufallsauswahl eine neue Flugbahn ausgewählt.*/

using UnityEngine;
using System.Collections.Generic;

namespace Evolution.IndianHunter.AI
{
    /// <summary>
    /// Builds random flight paths around the start position once in Awake and flies the bird
    /// through them. After the last waypoint it moves on to a randomly chosen route.
    /// </summary>
    public class BirdAI : MonoBehaviour
    {

        #region public Fields

        public float MinHeight = 5.0f;
        public float MaxHeight = 10.0f;
        public float MaxDiameter = 5.0f;
        public float MinSpeed = 2.0f;
        public float MaxSpeed = 4.0f;
        public float RotationSpeed = 3.0f;
        public float WayPointTreshhold = 4.0f;
        // NumberOfPaths zwischen 1 und 5 
        public int NumberOfPaths = 3;
        // Anzahl Wegpunkte zwischen 5 und 10
        public int MinNumberOfWaypointsInAPath = 5;
        public int MaxNumberOfWaypointsInAPath = 10;
        public GameObject Bird;
        #endregion

        #region private fields

        private int _CurrentRoute = 0; // aktuelle Flugbahn (0 - 4)
        private int _CurrentWaypoint = 0; // aktueller Wegpunkt in der Flugbahn
        private float _MinAbsHeight; // absolute Mindesthöhe
        private float _MaxAbsHeight; // absolute Maximalhöhe
        private float _Speed; // Fluggeschwindigkeit
        private float _LastBirdY; // LastY-Position des Vogels (in Bearbeitung)

        private System.Random rand = new System.Random();
        private List<List<Vector3>> _FlightPaths = new List<List<Vector3>>();
        private CharacterController Controller;

        #endregion

        void Awake()
        {
            // absolute Min- und Maximalhöhe errechnen
            _MinAbsHeight = transform.position.y - MinHeight;
            _MaxAbsHeight = transform.position.y + MaxHeight;

            // falls Maximalgeschwindigkeit zu niedrig
            if (MaxSpeed < MinSpeed) { MaxSpeed = MinSpeed; }

            // Geschwindigkeit setzen
            _Speed = MinSpeed;

            // CharacterController zuweisen
            if (Bird != null)
            {
                Controller = Bird.GetComponent<CharacterController>();
            }
            else
                Debug.LogError("Controller zuweisen!");

            // für jeden gewünschten Pfad
            for (int i = 0; i < NumberOfPaths; i++)
            {
                // aktuelle Wegpunkt-Anzahl bestimmen
                int currentNumberOfWaypoints = rand.Next(MinNumberOfWaypointsInAPath, MaxNumberOfWaypointsInAPath);
                // lege Flugbahn an
                List<Vector3> currentFlightpath = new List<Vector3>();

                // für die gewünschte Wegpunktanzahl 
                for (int j = 0; j < currentNumberOfWaypoints; j++)
                {
                    // neuen Vektor anlegen
                    Vector3 currentWaypoint;
                    // x-Wert innerhalb des DIAMETERS bestimmen
                    currentWaypoint.x = rand.Next((int)-MaxDiameter, (int)MaxDiameter);
                    // y-Wert innerhalb der übergebenen Minimal- und Maximalwerte bestimmen
                    currentWaypoint.y = rand.Next((int)_MinAbsHeight, (int)_MaxAbsHeight);
                    // z-Wert innerhalb des DIAMETERS bestimmen
                    currentWaypoint.z = rand.Next((int)-MaxDiameter, (int)MaxDiameter);

                    // Wegpunkte in Relation zur Start-Position stellen,
                    // dabei muss die Relation nach der initialen Startposition bestimmt werden
                    currentWaypoint += ((transform.position - transform.up * MinHeight) + transform.up * (MaxHeight + MinHeight) * 0.5f);
                    // y-Wert wieder im Bezug zur Startposition stellen, damit nicht jede Flugbahn auf gleicher Höhe landet
                    currentWaypoint.y -= (_MinAbsHeight + _MaxAbsHeight) * 0.5f;

                    // Wegpunkt der Flugbahn hinzufügen
                    currentFlightpath.Add(currentWaypoint);
                }

                // aktuellen Pfad in die aktuelle Flugbahn einfügen
                _FlightPaths.Add(currentFlightpath);

            }

            // aktuelle Flugbahn zufällig setzen
            _CurrentRoute = rand.Next(0, NumberOfPaths);
        }

        void Update()
        {
            // Animationsfortschritt - aufsteigend
            if (_LastBirdY < Bird.transform.position.y)
            {
                StartAnimation("strongfly");
                if (_Speed > MinSpeed)
                { 
                    // When the bird climbs, the speed drops by the height gained, and only while
                    // it is above MinSpeed.
                    _Speed -= Bird.transform.position.y - _LastBirdY;
                }
            }
            // Animationsfortschritt - absteigend
            if(_LastBirdY > Bird.transform.position.y && _Speed < MaxSpeed)
            {
            	StartAnimation("slide");
				if (_Speed < MaxSpeed)
                { 
                    // When the bird descends, the height difference is negative, so the speed
                    // rises.
                    _Speed -= Bird.transform.position.y - _LastBirdY;
				}
            }
            _LastBirdY = Bird.transform.position.y;
            RotateTo(_FlightPaths[_CurrentRoute][_CurrentWaypoint]);

            Controller.Move(Controller.transform.forward * _Speed * Time.deltaTime);
            // falls zum Wegpunkt geflogen
            if (Vector3.Distance(Controller.transform.position, _FlightPaths[_CurrentRoute][_CurrentWaypoint]) < WayPointTreshhold)
            { 
                GetNextWaypoint();
            }
        }

        void OnDrawGizmos()
        {
            // Suchbereich anzeigen
            // Höhe des Raumes bestimmen ...
            float height = MaxHeight + MinHeight;
            Vector3 _Org = transform.position - transform.up * MinHeight + transform.up * height * 0.5f;
            // ... und in ein 3d-Gewürfel wandeln
            _Org = new Vector3(_Org.x, _Org.y, _Org.z);
            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(_Org, new Vector3(MaxDiameter * 2, height, MaxDiameter * 2));

            // Flugbahn per DrawRay darstellen
            if (_FlightPaths.Count != 0 && _FlightPaths[_CurrentRoute].Count != 0)
            {
                Gizmos.color = Color.magenta;
                foreach (Vector3 wayPoints in _FlightPaths[_CurrentRoute])
                {
                    Gizmos.DrawSphere(wayPoints, 1f); 
                }
            }
        }
        #region movementmethods

        /// <summary>
        /// rotateTo-Methode nachbauen
        /// </summary>
        public void RotateTo(Vector3 targetPosition)
        {
            Quaternion targetRotation;
            Vector3 targetDirection = targetPosition - Controller.transform.position;
            targetRotation = Quaternion.LookRotation(targetDirection);
            // Scaling by deltaTime*1000 makes the turn per frame RotationSpeed degrees per
            // millisecond. At 60 fps and speed 3 that is about 50 degrees per frame.
            float updateCalls = Time.deltaTime * 1000.0f;

            if ((updateCalls > 0f) && (Controller.transform.rotation != targetRotation))
            {
                Controller.transform.rotation = Quaternion.RotateTowards(Controller.transform.rotation, targetRotation, RotationSpeed* updateCalls);
            }
        }

        /// <summary>
        /// Finde nächste Flugbahn (zufällig)
        /// </summary>
        /// <returns>int - nächste Flugbahn</returns>
        private int GetNextRoute()
        {
            // aktualisiere aktuellen Wegpunkt auf den nächste Flugbahn
            int nextRoute = rand.Next(0, NumberOfPaths);
            // This compares against the waypoint index, not the current route. With NumberOfPaths
            // equal to 1 and a waypoint index of 0, it recurses without end.
            if (nextRoute != _CurrentWaypoint)
            {
                return nextRoute;
            }else{
                return GetNextRoute();
            }
        }

        /// <summary>
        /// Finde nächsten Wegpunkt (linear) 
        /// </summary>
        private void GetNextWaypoint()
        {
            // falls zum letzten Wegpunkt geflogen
            if (_CurrentWaypoint == _FlightPaths[_CurrentRoute].Count - 1)
            {
                // aktualisiere aktuelle Flugbahn
                _CurrentRoute = GetNextRoute();
                // aktualisiere aktuellen Wegpunkt
                _CurrentWaypoint = 0;
            }
            else {
                // aktualisiere aktuellen Wegpunkt
                _CurrentWaypoint++;
            }
        }
        #endregion

        /// <summary>
        /// Finde nächste Animation
        /// </summary>
        /// <param name="animation">der Vogel bekommt eine bestimmte Animation</param>
        private void StartAnimation(string animation)
        {
            // Play is only called when the clip is not already running, so the animation is not
            // restarted every frame.
            if (!Bird.animation[animation].enabled)
            {
                Bird.animation.Play(animation);
            }
        }
    }
}
