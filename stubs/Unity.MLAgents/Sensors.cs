// Stand-in for the ML-Agents package (not served here): the vector of observations.
using System.Collections.Generic;
using UnityEngine;

namespace Unity.MLAgents.Sensors
{
    public class VectorSensor
    {
        public readonly List<float> observations = new List<float>();

        public void AddObservation(int observation)
        {
            observations.Add(observation);
        }

        public void AddObservation(Vector2 observation)
        {
            observations.AddRange(new[] { observation.x, observation.y });
        }

        public void AddObservation(Vector3 observation)
        {
            observations.AddRange(new[] { observation.x, observation.y, observation.z });
        }
    }
}
