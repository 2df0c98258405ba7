// Stand-in for the ML-Agents package (not served here): the agent, stepped in FixedUpdate.
// No trainer or model exists here, so decisions are the heuristic's, as in heuristic mode.
using UnityEngine;
using Unity.MLAgents.Sensors;
using Unity.MLAgents.Actuators;

namespace Unity.MLAgents
{
    public class Agent : MonoBehaviour
    {
        // The action sizes, as the scene's Behavior Parameters set them.
        public int continuousActionSize = 2;
        public int discreteBranches = 1;

        float cumulativeReward;

        public virtual void OnEpisodeBegin() { }

        public virtual void CollectObservations(VectorSensor sensor) { }

        public virtual void OnActionReceived(ActionBuffers actions) { }

        public virtual void Heuristic(in ActionBuffers actionsOut) { }

        public void AddReward(float increment)
        {
            cumulativeReward += increment;
        }

        public float GetCumulativeReward()
        {
            return cumulativeReward;
        }

        public void EndEpisode()
        {
            cumulativeReward = 0;
            OnEpisodeBegin();
        }

        void Awake()
        {
            OnEpisodeBegin();
        }

        void FixedUpdate()
        {
            CollectObservations(new VectorSensor());
            ActionBuffers actions = new ActionBuffers(new float[continuousActionSize], new int[discreteBranches]);
            Heuristic(in actions);
            OnActionReceived(actions);
        }
    }
}
