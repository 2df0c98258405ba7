using System;
using System.Linq;
using UnityEngine;
using Unity.MLAgents;
using Unity.MLAgents.Sensors;
using Unity.MLAgents.Actuators;
using Xunit;

// The scene and the agents' counters are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads a scene into the player loop and runs its frames, as the host does:
// a caret at (1, 1), an empty area of 5x5, and the two agents, turns starting at frame 3
// (the instantiator's) and frame 4 (the modifyer's).
public class SceneTests
{
    static readonly GameObject[] prefabs = { Item("caret", 0, 0), Item("target", 0, 0) };
    readonly LearnerInstantiator instantiator;
    readonly LearnerModifyer modifyer;

    public SceneTests()
    {
        GameObject area = new GameObject();
        area.AddComponent<Restarter>().maxItems = 0;
        instantiator = new GameObject().AddComponent<LearnerInstantiator>();
        instantiator.items = prefabs;
        instantiator.restarter = area;
        instantiator.continious_actions_setter = new Vector2(3, 3);
        instantiator.discrete_actions0_setter = 2;
        modifyer = new GameObject().AddComponent<LearnerModifyer>();
        modifyer.discreteBranches = 2;
        modifyer.items = prefabs;
        modifyer.restarter = area;
        modifyer.continious_actions_setter = new Vector2(1, 1);
        modifyer.discrete_actions0_setter = 1;
        modifyer.discrete_actions1_setter = 2;
        PlayerLoop.Load(area, Item("caret", 1, 1), instantiator.gameObject, modifyer.gameObject);
        LearnerInstantiator.amount_collisioned_object = LearnerModifyer.amount_collisioned_object = 0;
    }

    static GameObject Item(string tag, float x, float y)
    {
        GameObject item = new GameObject { tag = tag };
        item.transform.position = new Vector3(x, y);
        item.AddComponent<ItemOne>();
        item.AddComponent<Collider2D>().size = new Vector2(1, 1);
        return item;
    }

    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            PlayerLoop.Frame();
        }
    }

    static float[] Counts(int agent)
    {
        return agent == 0
            ? new float[] { LearnerInstantiator.amount_collisioned_object, LearnerInstantiator.amount_caret_object, LearnerInstantiator.amount_target_object }
            : new float[] { LearnerModifyer.amount_collisioned_object, LearnerModifyer.amount_caret_object, LearnerModifyer.amount_target_object };
    }

    static float[] Positions(string tag)
    {
        return GameObject.FindGameObjectsWithTag(tag).SelectMany(o => new[] { o.transform.position.x, o.transform.position.y }).ToArray();
    }

    [Fact]
    public void Restarter_spawns_its_random_number_of_items_at_random_points_of_the_area()
    {
        GameObject restarter = new GameObject();
        Restarter spawner = restarter.AddComponent<Restarter>();
        spawner.itemsToSpawn = prefabs;
        spawner.minItems = 4;
        spawner.maxItems = 5;
        PlayerLoop.Load(restarter);
        Run(1);

        GameObject[] items = GameObject.FindGameObjectsWithTag("caret").Concat(GameObject.FindGameObjectsWithTag("target")).ToArray();
        Assert.Equal(4, items.Length);
        Assert.All(items, o => Assert.True(o.transform.position.x >= 0 && o.transform.position.x < 5 && o.transform.position.y >= 0 && o.transform.position.y < 5));
        Assert.Equal(4, LearnerInstantiator.amount_caret_object + LearnerInstantiator.amount_target_object);
    }

    [Fact]
    public void Items_are_counted_as_they_appear_meet_part_and_disappear_in_both_agents()
    {
        GameObject target = UnityEngine.Object.Instantiate(prefabs[1], new Vector3(1.5f, 1), Quaternion.identity);
        UnityEngine.Object.Instantiate(prefabs[1], new Vector3(0.5f, 1), Quaternion.identity);
        Assert.Equal(new float[] { 0, 1, 2 }, Counts(0));
        Run(1);
        Assert.Equal(new float[] { 3, 1, 2 }, Counts(0));
        Assert.Equal(new float[] { 3, 1, 2 }, Counts(1));

        // the caret still touches the other target
        UnityEngine.Object.Destroy(target);
        Run(1);
        Assert.Equal(new float[] { 2, 1, 1 }, Counts(0));
        Assert.Equal(new float[] { 2, 1, 1 }, Counts(1));
    }

    [Fact]
    public void Both_agents_observe_the_nearest_objects_within_the_radius_nearest_first_zero_padded()
    {
        UnityEngine.Object.Instantiate(prefabs[1], new Vector3(0.5f, 0), Quaternion.identity).GetComponent<Collider2D>().size = new Vector2(2, 1);
        UnityEngine.Object.Instantiate(prefabs[0], new Vector3(20, 0), Quaternion.identity);
        Run(1);

        float[] expected = { 0, 0, 0, 2, 1, 0, 0, 0, 2, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0.5f, 0, 1, 1, 0, 0, 0, 0, 0, 0 };
        foreach (Agent agent in new Agent[] { instantiator, modifyer })
        {
            VectorSensor sensor = new VectorSensor();
            agent.CollectObservations(sensor);
            Assert.Equal(expected, sensor.observations);
        }
    }

    [Fact]
    public void Instantiator_moves_on_its_turn_and_spawns_the_chosen_item_there()
    {
        Run(2);
        Assert.Equal(new float[] { 1, 1 }, Positions("caret"));
        Assert.Empty(Positions("target"));
        Run(1);
        Assert.Equal(new float[] { 3, 3 }, Positions("target"));
        Assert.Equal(3, instantiator.transform.position.x);
    }

    [Fact]
    public void Instantiator_stays_in_place_when_its_action_is_outside_the_area()
    {
        instantiator.continious_actions_setter = new Vector2(7, 1);
        Run(3);
        Assert.Equal(new float[] { 0, 0 }, Positions("target"));
        Assert.Equal(0, instantiator.transform.position.x);
    }

    [Theory]
    [InlineData(1, 2, new float[] { }, new float[] { 3, 3, 1, 1 })]  // replaces the nearest by a target
    [InlineData(2, 0, new float[] { 1, 1 }, new float[] { })]        // destroys the second nearest
    [InlineData(3, 2, new float[] { 1, 1 }, new float[] { 3, 3 })]   // only two found: destroys nothing
    public void Modifyer_destroys_the_chosen_nearest_object_or_replaces_it(int pick, int put, float[] carets, float[] targets)
    {
        modifyer.discrete_actions0_setter = pick;
        modifyer.discrete_actions1_setter = put;
        Run(4);
        Assert.Equal(carets, Positions("caret"));
        Assert.Equal(targets, Positions("target"));
        Assert.Equal(1, modifyer.transform.position.x);
    }

    [Fact]
    public void Each_agent_is_rewarded_by_how_much_its_turn_brought_the_state_nearer_its_goal()
    {
        instantiator.goal = new float[] { 0, 1, 3 };
        modifyer.goal = new float[] { 2, 1, 3 };
        Run(3);
        Assert.Equal(1, instantiator.GetCumulativeReward(), 4);
        Assert.Equal(0, modifyer.GetCumulativeReward());
        Run(1);
        Assert.Equal(1, instantiator.GetCumulativeReward(), 4);
        Assert.Equal(2 * Math.Sqrt(2) - 1, modifyer.GetCumulativeReward(), 4);
    }

    [Fact]
    public void Reaching_the_goal_ends_the_episode_and_puts_the_agent_back_at_the_origin()
    {
        instantiator.goal = new float[] { 0, 1, 1 };
        modifyer.goal = new float[] { 2, 1, 2 };
        Run(3);
        Assert.Equal(new[] { 0f, 0f, 0f }, new[] { instantiator.transform.position.x, instantiator.transform.position.y, instantiator.GetCumulativeReward() });
        Run(1);
        Assert.Equal(new[] { 0f, 0f, 0f }, new[] { modifyer.transform.position.x, modifyer.transform.position.y, modifyer.GetCumulativeReward() });
    }

    [Fact]
    public void Heuristic_writes_the_setter_fields_into_the_actions()
    {
        ActionBuffers actions = new ActionBuffers(new float[2], new int[2]);
        modifyer.Heuristic(in actions);
        Assert.Equal(new float[] { 1, 1, 1, 2 }, new[] { actions.ContinuousActions[0], actions.ContinuousActions[1], actions.DiscreteActions[0], actions.DiscreteActions[1] });
        instantiator.Heuristic(in actions);
        Assert.Equal(new float[] { 3, 3, 2 }, new[] { actions.ContinuousActions[0], actions.ContinuousActions[1], actions.DiscreteActions[0] });
    }
}
