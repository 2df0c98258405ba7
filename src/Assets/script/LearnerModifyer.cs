/*
 * Trains an ML-Agents agent that moves inside the spawn area and removes or replaces one of the
 * items nearest to it. It learns on the same three static counts that Items keeps (overlapping,
 * caret, target). Each frame it rolls them from s_prime into s and rewards the change in distance
 * to goal. It acts and is rewarded on odd timesteps, taking turns with LearnerInstantiator, which
 * acts on even ones. Its discrete action picks a slot from the latest nearest-first scan, so the
 * scan order decides which object is hit.
 */
using UnityEngine;
using Unity.MLAgents;
using Unity.MLAgents.Sensors;
using Unity.MLAgents.Actuators;

public class LearnerModifyer : Agent
{
    /// <summary>
    /// Number of observation slots per feature; e.g. 5 gives 28 observed floats.
    /// </summary>
    public int detection_amount = 5;
    public float detectionRadius = 10f;
    /// <summary>
    /// Manual action values that Heuristic copies into the action buffers, one for each of the two
    /// discrete branches.
    /// </summary>
    public Vector2 continious_actions_setter;
    public int discrete_actions0_setter;
    public int discrete_actions1_setter;

    /// <summary>
    /// Replacement prefabs; a second discrete action of k spawns items[k-1].
    /// </summary>
    public GameObject[] items;


    private GameObject[] nearest_gameobjects;
    private Vector2[] position_of_nearest_gameobjects;
    private Vector2[] width_height_of_nearest_gameobject;
    private int[] type_of_nearset_gameobject;

    /// <summary>
    /// Target counts in the order overlapping, caret, target, matching the layout of s and s_prime.
    /// </summary>
    public float[] goal = new float[3];
    private float[] s = new float[3];
    private float[] s_prime = new float[3];

    /// <summary>
    /// Static and shared by every instance; changed by Items and only read here.
    /// </summary>
    public static int amount_collisioned_object;
    public static int amount_caret_object;
    public static int amount_target_object;
    /// <summary>
    /// Frame counter that sets turns: this agent acts and is rewarded only on odd values above 1.
    /// </summary>
    private int timestep;

    public GameObject restarter;

    /// <summary>
    /// Upper corner of the allowed movement box, taken from Restarter; the lower corner is (0,0).
    /// </summary>
    private Vector2 area_size;

    /// <summary>
    /// Needs restarter to carry a Restarter component; the first scan fills the arrays that
    /// CollectObservations reads.
    /// </summary>
    void Start()
    {
        Restarter restarterScript = restarter.GetComponent<Restarter>();
        area_size = new Vector2(restarterScript.xSpawnMax, restarterScript.ySpawnMax);
        timestep = 0;
        this.gameObject.transform.position = new Vector3(0, 0, 0);
        nearest_gameobjects = find_nearest_gameobject(detectionRadius, detection_amount);
        width_height_of_nearest_gameobject = nearset_gameobject_width_height_setter(nearest_gameobjects, detection_amount);
        position_of_nearest_gameobjects = nearset_gameobject_position_setter(nearest_gameobjects, detection_amount);
        type_of_nearset_gameobject = type_of_nearest_gameobjec_setter(nearest_gameobjects, detection_amount);

        // On its first run, Update overwrites these with s_prime, which is still all zeros then.
        s[0] = amount_collisioned_object;
        s[1] = amount_caret_object;
        s[2] = amount_target_object;
    }

    /// <summary>
    /// Only the position is reset; items and counters carry over into the next episode.
    /// </summary>
    public override void OnEpisodeBegin() //what to do at the beginning of each episode
    {
        this.gameObject.transform.position = new Vector3(0, 0, 0);
    }


    public void Update() //update the state every timestep and the reward on this agent's turn
    {
        // Rolls last frame's counts into s, so s and s_prime are one frame apart.
        s[0] = s_prime[0];
        s[1] = s_prime[1];
        s[2] = s_prime[2];
        nearest_gameobjects = find_nearest_gameobject(detectionRadius, detection_amount);
        width_height_of_nearest_gameobject = nearset_gameobject_width_height_setter(nearest_gameobjects, detection_amount);
        position_of_nearest_gameobjects = nearset_gameobject_position_setter(nearest_gameobjects, detection_amount);
        type_of_nearset_gameobject = type_of_nearest_gameobjec_setter(nearest_gameobjects, detection_amount);

        s_prime[0] = amount_collisioned_object;
        s_prime[1] = amount_caret_object;
        s_prime[2] = amount_target_object;

        // Odd turns only, e.g. timesteps 3, 5, 7; timestep 1 is skipped.
        if (timestep % 2 == 1 && timestep > 1)
        {
            float reward = calculate_reward(s, s_prime, goal);
            Debug.Log("reward modifyer is :" + reward);
        }
        // Checked every frame, regardless of whose turn it is.
        end_episode_2(s_prime, goal);
        timestep++;
    }

    public override void OnActionReceived(ActionBuffers actions) //take your discrete and continious actions, input actions
    {

        
        ActionSegment<int> discreteActions = actions.DiscreteActions;
        ActionSegment<float> continuousActions = actions.ContinuousActions;

        // Acts on the same odd timesteps on which it is rewarded.
        if (timestep % 2 == 1 && timestep > 1)
        {


            // Moves only when both coordinates lie in [0, area_size]; otherwise the agent stays
            // put.
            if (continuousActions[0] <= area_size.x && continuousActions[0] >= 0 && continuousActions[1] <= area_size.y && continuousActions[1] >= 0)
            {
                this.gameObject.transform.position = new Vector3(continuousActions[0], continuousActions[1], 0);
            }
            else
            {
                this.gameObject.transform.position = this.gameObject.transform.position;
            }



            // Rescans from the new position; the slot chosen below indexes this fresh list.
            nearest_gameobjects = find_nearest_gameobject(detectionRadius, detection_amount);
            width_height_of_nearest_gameobject = nearset_gameobject_width_height_setter(nearest_gameobjects, detection_amount);
            position_of_nearest_gameobjects = nearset_gameobject_position_setter(nearest_gameobjects, detection_amount);
            type_of_nearset_gameobject = type_of_nearest_gameobjec_setter(nearest_gameobjects, detection_amount);


            // The slot is 1-based: 0 means do nothing, and values past the number found are
            // ignored; e.g. with 3 objects found, a first action of 4 does nothing.
            if (nearest_gameobjects.Length != 0 && discreteActions[0] != 0 && discreteActions[0] <= nearest_gameobjects.Length)
            {
                if (discreteActions[1]==0)
                {
                    // Removal only; the object's OnDestroy lowers the counters.
                    Destroy(nearest_gameobjects[discreteActions[0] - 1]);
                }
                else
                {
                    // Unity destroys objects at the end of the frame, so the position stays
                    // readable for the replacement; e.g. actions (2, 1) remove the second-nearest
                    // object and spawn items[0] in its place.
                    Destroy(nearest_gameobjects[discreteActions[0] - 1]);
                    Instantiate(items[discreteActions[1] - 1], nearest_gameobjects[discreteActions[0] - 1].transform.position, new Quaternion(0, 0, 0, 0));
                }
            }

        }

        
    }

    /// <summary>
    /// Order: the agent position (3 floats), then types, then widths and heights, then positions;
    /// empty slots read as zeros.
    /// </summary>
    public override void CollectObservations(VectorSensor sensor) //input from environemnt
    {

        sensor.AddObservation(this.gameObject.transform.position);



        for (int i = 0; i < detection_amount; i++)
        {
            sensor.AddObservation(type_of_nearset_gameobject[i]);
        }


        for (int i = 0; i < detection_amount; i++)
        {
            sensor.AddObservation(width_height_of_nearest_gameobject[i]);
        }


        for (int i = 0; i < detection_amount; i++)
        {
            sensor.AddObservation(position_of_nearest_gameobjects[i]);
        }
    }

    /// <summary>
    /// The position assignments are overwritten at once by the Inspector values for both discrete
    /// branches.
    /// </summary>
    public override void Heuristic(in ActionBuffers actionsOut) //for control
    {
        ActionSegment<int> discreteActions = actionsOut.DiscreteActions;
        ActionSegment<float> continuousActions = actionsOut.ContinuousActions;

        discreteActions[0] = 0;
        discreteActions[1] = 0;

        continuousActions[0] = this.gameObject.transform.position.x;
        continuousActions[1] = this.gameObject.transform.position.y;

        continuousActions[0] = continious_actions_setter.x;
        continuousActions[1] = continious_actions_setter.y;
        discreteActions[0] = discrete_actions0_setter;
        discreteActions[1] = discrete_actions1_setter;
    }

    /// <summary>
    /// Returns amount entries: found objects' x and y first, then (0,0) padding; obs must not be
    /// longer than amount.
    /// </summary>
    public Vector2[] nearset_gameobject_position_setter(GameObject[] obs, int amount)
    {
        Vector2[] positions = new Vector2[amount];
        for (int i = 0; i < amount; i++)
        {
            positions[i].x = 0;
            positions[i].y = 0;
        }
        if (obs != null)
        {
            for(int i=0; i<obs.Length; i++)
            {
                positions[i].x = obs[i].transform.position.x;
                positions[i].y = obs[i].transform.position.y;
            }
            return positions;

        }
        
        return positions;


    }

    /// <summary>
    /// Collider2D bounds size for each found object, padded with zeros up to amount entries.
    /// </summary>
    public Vector2[] nearset_gameobject_width_height_setter(GameObject[] obs, int amount)
    {
        Vector2[] width_height = new Vector2[amount];
        Collider2D[] colliders = new Collider2D[amount];

        for(int i=0; i<amount; i++)
        {
            width_height[i].x = 0;
            width_height[i].y = 0;
        }
        if (obs != null)
        {

            for (int i = 0; i < obs.Length; i++)
            {
                colliders[i] = obs[i].GetComponent<Collider2D>();  

                width_height[i].x = colliders[i].bounds.size.x;
                width_height[i].y = colliders[i].bounds.size.y;
            
            }
            return width_height;

        }

        return width_height;


    }

    /// <summary>
    /// Colliders within detectionRadius, sorted nearest first and cut to at most amount; e.g. 8
    /// hits with amount 5 keep the 5 closest.
    /// </summary>
    public GameObject[] find_nearest_gameobject(float detectionRadius, int amount)
    {

        Collider2D[] hitColliders = Physics2D.OverlapCircleAll(new Vector2(this.transform.position.x, this.transform.position.y), detectionRadius);
        System.Array.Sort(hitColliders, (a, b) => Vector2.Distance(transform.position, a.transform.position).CompareTo(Vector2.Distance(transform.position, b.transform.position)));

        int found_amount = Mathf.Min(amount, hitColliders.Length);
        GameObject[] found_gameobjects = new GameObject[found_amount];

        // Copy objects into array
        for (int i = 0; i < found_amount; i++)
        {
            found_gameobjects[i] = hitColliders[i].gameObject;
        }

        return found_gameobjects;

    }

    /// <summary>
    /// Maps caret to 1, target to 2, and any other tag or empty slot to 0.
    /// </summary>
    public int[] type_of_nearest_gameobjec_setter(GameObject[] obs, int amount)
    {
        int[] types = new int[amount];

        for (int i = 0; i < amount; i++)
        {
            types[i] = 0;
        }
        if (obs != null)
        {
            for (int i = 0; i < obs.Length; i++)
            {
                if (obs[i].tag != null)
                {
                    switch (obs[i].tag)
                    {
                        case "caret":
                            {
                                types[i] = 1;
                                break;
                            }
                        case "target":
                            {
                                types[i] = 2;
                                break;
                            }
                    }
                }
                else
                {
                    types[i] = 0;
                }


            }

            return types;
        }

        return types;
    }

    /// <summary>
    /// Adds and returns distance(goal, s) − distance(goal, s_prime); e.g. distances of 3 and 1 give
    /// +2, and moving away gives a negative value.
    /// </summary>
    public float calculate_reward(float[] s, float[] s_prime, float[] g)
    {
        float[] dist_s = new float[g.Length];
        float[] dist_s_hyphen = new float[g.Length];

        for (int i = 0; i < g.Length; i++)
        {
            dist_s[i] =  g[i] - s[i];
            dist_s_hyphen[i] = g[i] - s_prime[i];
        }
        float sum_of_squares;
        sum_of_squares = 0;
        foreach (float dist_s_i in dist_s)
        {
            sum_of_squares += dist_s_i * dist_s_i;
        }
        float norm_1 = Mathf.Sqrt(sum_of_squares);

        sum_of_squares = 0;
        foreach (float dist_s_hyphen_i in dist_s_hyphen)
        {
            sum_of_squares += dist_s_hyphen_i * dist_s_hyphen_i;
        }
        float norm_2 = Mathf.Sqrt(sum_of_squares);

        AddReward(norm_1-norm_2);

        return norm_1 - norm_2;
    }

    /// <summary>
    /// Ends the episode only on an exact match of every count in the s_prime field.
    /// </summary>
    public void end_episode()
    {
        int matches = 0;
        for (int i = 0; i < goal.Length; i++)
        {
            if (goal[i] == s_prime[i])
            {
                matches++;
            }
        }
        if (matches == goal.Length)
        {
            EndEpisode();
        }
    }

    /// <summary>
    /// Ends the episode once the counts lie within 0.01 of goal, which for whole numbers means
    /// equal.
    /// </summary>
    public void end_episode_2(float[] s_prime, float[] g)
    {
        float[] dist_s = new float[g.Length];

        for (int i = 0; i < g.Length; i++)
        {
            dist_s[i] = g[i] - s_prime[i];
        }
        float sum_of_squares;
        sum_of_squares = 0;
        foreach (float dist_s_i in dist_s)
        {
            sum_of_squares += dist_s_i * dist_s_i;
        }
        float norm_1 = Mathf.Sqrt(sum_of_squares);


        if (norm_1 < 0.01f)
        {
            EndEpisode();
        }
    }

}
