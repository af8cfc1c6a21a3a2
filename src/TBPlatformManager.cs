/*
 * Declares a Unity MonoBehaviour component that currently has no fields or behavior.
 */
using UnityEngine;

public class TBPlatformManager : MonoBehaviour
{
}
