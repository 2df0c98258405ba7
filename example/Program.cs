// The start: does the Unity host's part and no more. It builds the objects that a scene
// file would hold, sets their Inspector fields, loads them and runs the frames.
using System;
using UnityEngine;

public static class Program
{
    static GameObject Prefab(string tag)
    {
        GameObject prefab = new GameObject { tag = tag };
        prefab.AddComponent<ItemOne>();
        prefab.AddComponent<Collider2D>().size = new Vector2(1, 1);
        return prefab;
    }

    public static void Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 10;
        GameObject[] prefabs = { Prefab("caret"), Prefab("target") };

        GameObject restarter = new GameObject();
        Restarter spawner = restarter.AddComponent<Restarter>();
        spawner.itemsToSpawn = prefabs;
        spawner.minItems = 3;
        spawner.maxItems = 6;

        LearnerInstantiator instantiator = new GameObject().AddComponent<LearnerInstantiator>();
        instantiator.items = prefabs;
        instantiator.restarter = restarter;
        instantiator.goal = new float[] { 4, 6, 4 };
        instantiator.continious_actions_setter = new Vector2(2.5f, 2.5f);
        instantiator.discrete_actions0_setter = 1;

        LearnerModifyer modifyer = new GameObject().AddComponent<LearnerModifyer>();
        modifyer.discreteBranches = 2;
        modifyer.items = prefabs;
        modifyer.restarter = restarter;
        modifyer.goal = new float[] { 4, 4, 6 };
        modifyer.continious_actions_setter = new Vector2(2.5f, 2.5f);
        modifyer.discrete_actions0_setter = 1;
        modifyer.discrete_actions1_setter = 2;

        PlayerLoop.Load(restarter, instantiator.gameObject, modifyer.gameObject);
        for (int frame = 1; frame <= frames; frame++)
        {
            PlayerLoop.Frame();
            Vector3 i = instantiator.transform.position, m = modifyer.transform.position;
            Console.WriteLine($"frame {frame}: in collision {LearnerInstantiator.amount_collisioned_object}, carets {LearnerInstantiator.amount_caret_object}, targets {LearnerInstantiator.amount_target_object}; "
                + $"instantiator at ({i.x}, {i.y}) reward {instantiator.GetCumulativeReward()}; modifyer at ({m.x}, {m.y}) reward {modifyer.GetCumulativeReward()}");
        }
    }
}
