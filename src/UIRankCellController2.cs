/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using LitJson;

using Message;

using UnityEngine;

public class UIRankCellController2 : MonoBehaviour
{
}
