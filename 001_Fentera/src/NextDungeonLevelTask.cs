/*
 * Ends the current dungeon level while the map camera is shown. It then builds the next level when
 * the dungeon supplies layout data, and finally blends the camera out before the action finishes.
 */
using UnityEngine;
using System.Collections;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections.Generic;

[Name("Next Dungeon Level")]
[Category("Dungeon")]
public class NextDungeonLevelTask : ObservableTask, IKeywordOwner, ITransitionCardTask
{
    public delegate IEnumerator NextDungeonLevelDelegate();


    public NextDungeonLevelTask()
    {
    }

    public override ICameraProperties Camera
    {
        get { return CardCamera.Instance.MapCamera; }
    }

    protected override IEnumerator Setup()
    {
        // Runs the base setup first, so the menu and map camera are in place before the level
        // ends.
        yield return StartCoroutine(base.Setup());

        Dungeon dungeon = Challenge.Instance.Dungeon;
        dungeon.EndLevel(OnEndLevel);
    }

    private void OnEndLevel(Dungeon a_dungeon, Dungeon.MapLayoutBuildData a_mapLayoutBuildData)
    {
        // Null build data means there is no next level to build, so the task completes without
        // calling NextLevel.
        if (a_mapLayoutBuildData != null)
        {
            a_dungeon.NextLevel(a_mapLayoutBuildData, Complete);
        }
        else
        {
            Complete();
        }
    }

    private void Complete()
    {
        StartCoroutine(EndObservableTask());
    }

    /// <summary>
    /// The camera transition must finish before EndAction, so the graph does not move on mid-blend.
    /// </summary>
    private IEnumerator EndObservableTask()
    {
        yield return StartCoroutine(TransitionCameraOut());
        EndAction();
    }

    public IEnumerable<Keyword> Keywords
    {
        get { yield return Keyword.Exit; }
    }
}
