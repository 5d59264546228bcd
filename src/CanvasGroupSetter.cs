/*
 * Each frame, copies alpha, raycast blocking, interactability and the ignore-parent-groups flag
 * from targetCanvasGroup onto this object's own CanvasGroup, which Start looks up once; nothing is
 * copied if there is none.
 */
using UnityEngine;

public class CanvasGroupSetter : MonoBehaviour
{
    public CanvasGroup targetCanvasGroup;

    private CanvasGroup m_CanvasGroup;

    void Start()
    {
        m_CanvasGroup = GetComponent<CanvasGroup>();
    }

    void Update()
    {
        if (m_CanvasGroup)
        {
            m_CanvasGroup.alpha = targetCanvasGroup.alpha;
            m_CanvasGroup.blocksRaycasts = targetCanvasGroup.blocksRaycasts;
            m_CanvasGroup.interactable = targetCanvasGroup.interactable;
            m_CanvasGroup.ignoreParentGroups = targetCanvasGroup.ignoreParentGroups;
        }
    }
}
