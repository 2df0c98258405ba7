// Stand-in for the ML-Agents package (not served here): the actions of one decision.
namespace Unity.MLAgents.Actuators
{
    public struct ActionSegment<T>
    {
        readonly T[] array;

        public ActionSegment(T[] array) { this.array = array; }

        public T this[int index]
        {
            get { return array[index]; }
            set { array[index] = value; }
        }
    }

    public struct ActionBuffers
    {
        public ActionSegment<float> ContinuousActions { get; }
        public ActionSegment<int> DiscreteActions { get; }

        public ActionBuffers(float[] continuousActions, int[] discreteActions)
        {
            ContinuousActions = new ActionSegment<float>(continuousActions);
            DiscreteActions = new ActionSegment<int>(discreteActions);
        }
    }
}
