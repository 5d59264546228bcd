/*
 * Declares a type that exposes the RectTransform holding its content.
 */
using UnityEngine;

public interface IHaveContentHolder
{
    RectTransform GetContentHolder();
}
