/*
 * Holds one timer's state: a tick count, stop and delete flags, and a target object and class name
 * set by the constructor.
 */
using UnityEngine;
using System;

/// <summary>
/// 计时器信息
/// </summary>
public class TimerInfo
{
    public Int64 tick;  //计时器时间
    public bool stop;
    public bool delete;
    public UnityEngine.Object target;
    public string className;

    public TimerInfo(string className, UnityEngine.Object target)
    {
        this.className = className;
        this.target = target;
        delete = false;
    }
}
