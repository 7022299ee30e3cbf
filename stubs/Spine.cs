// Plain stand-in for the Spine runtime (skeleton animation), written for this project: it keeps the animation settings; nothing is drawn.
using System;
using UnityEngine;

public class SkeletonDataAsset : UnityEngine.Object
{
    public SkeletonDataAsset()
    {
    }

    public SkeletonDataAsset(string name)
    {
        this.name = name;
    }
}

public class Skeleton
{
    private bool _flipX;

    public bool FlipX
    {
        get { return _flipX; }
        set { _flipX = value; }
    }

    public bool flipX
    {
        get { return _flipX; }
        set { _flipX = value; }
    }
}

public class SkeletonAnimation : MonoBehaviour
{
    public SkeletonDataAsset skeletonDataAsset;
    public float timeScale = 1;
    public bool loop;

    private Skeleton _skeleton = new Skeleton();

    public string AnimationName { get; set; }

    public Skeleton Skeleton
    {
        get { return _skeleton; }
    }

    public Skeleton skeleton
    {
        get { return _skeleton; }
    }

    public void Reset()
    {
        _skeleton = new Skeleton();
    }
}

[AttributeUsage(AttributeTargets.Field)]
public class SpineAnimationAttribute : Attribute
{
}
