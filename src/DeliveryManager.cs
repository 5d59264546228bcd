/*
 * Switches the scene between double and single delivery and between perfecting and non-perfecting
 * layouts by toggling object groups, and moves MovingObjects by offset in single delivery. It also
 * drives the print start, loop and stop timelines. Start records the original world positions of
 * MovingObjects before applying any layout, since SetDoubleDeliveryObjects computes every position
 * from that record. SetDoubleDeliveryObjects always ends by calling SetPerfectingObjects, so the
 * perfecting rule runs last and can override the visibility of objects found in both lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using SELVEVIK;

public class DeliveryManager : MonoBehaviour
{
    public float printingSpeed = 1;

    public bool isPaperHidden = false;

    // First Pile
    public List<GameObject> FirstPileObjects;

    // Second Pile
    public List<GameObject> SecondPileObjects;
    public bool FirstPileToggle;

    //Double Delivery Related
    public bool _isDoubleDelivery = true;
    public List<GameObject> DoubleDeliveryObjects;
    
    public List<GameObject> SingleDeliveryObjects;

    //---------------------------------------------

    // Moving Objects
    public List<GameObject> MovingObjects;
    public Vector3 offset;

    //Perfecting Related
    public bool _isPerfecting = true;

    public List<GameObject> NornevikS10PObjects;
    public List<GameObject> NornevikS10Objects;

    //---------------------------------------------

    //Paperline Related
    public List<GameObject> PaperlineGameObjects;

    // Printing Animations
    public PlayableDirector PrintStartPD;
    public PlayableDirector PrintStopPD;
    public PlayableDirector PrintLoopPD;

    /// <summary>
    /// Filled once in Start, and the setters below index it, so they need Start to have run first;
    /// Add throws if MovingObjects holds the same object twice.
    /// </summary>
    Dictionary<GameObject, Vector3> OriginalPositions;

    void Start()
    {
        OriginalPositions = new Dictionary<GameObject, Vector3>();
        MovingObjects.ForEach(go =>
        {
            OriginalPositions.Add(go, go.transform.position);
        });

        SetDoubleDeliveryObjects();
        SetPerfectingObjects();
        if (isPaperHidden)
        {
            PaperlineGameObjects.ForEach(go =>
            {
                go.SetActive(false);
            });
        }
        
        SetPrintingSpeed(printingSpeed);
    }

    public void SetDoubleDelivery(bool isDoubleDelivery)
    {
        _isDoubleDelivery = isDoubleDelivery;
        SetPerfectingObjects();
        SetDoubleDeliveryObjects();
    }

    public void SetPerfecting(bool isPerfecting)
    {
        if (_isDoubleDelivery)
        {
            SetDoubleDeliveryObjects();
        }
        _isPerfecting = isPerfecting;
        SetPerfectingObjects();
    }

    /// <summary>
    /// Turn on and off meshes that open for Double Delivery, and turn on and off meshes for Single Delivery.
    /// </summary>
    private void SetDoubleDeliveryObjects(bool SetMovingObjects = false)
    {
        DoubleDeliveryObjects.ForEach(go =>
        {
            go.SetActive(_isDoubleDelivery);
        });

        SingleDeliveryObjects.ForEach(go =>
        {
            go.SetActive(!_isDoubleDelivery);
        });

        MovingObjects.ForEach(go =>
        {
            // Positions are always computed from the recorded originals rather than the current
            // ones, so repeated toggling cannot drift: with offset (0,0,1), an object recorded at
            // (2,0,0) sits at (2,0,1) in single delivery and back at (2,0,0) in double delivery.
            go.transform.position = (_isDoubleDelivery ? OriginalPositions[go] : OriginalPositions[go] + offset);
        });

        SetPerfectingObjects();
    }

    /// <summary>
    /// Turn on and off NornevikS10P and NornevikS10 accordingly to the perfecting state.
    /// </summary>
    private void SetPerfectingObjects()
    {
        NornevikS10Objects.ForEach(go =>
        {
            go.SetActive(!_isPerfecting);
        });

        NornevikS10PObjects.ForEach(go =>
        {
            go.SetActive(_isPerfecting);

            // An object that is in both this list and DoubleDeliveryObjects is hidden again in
            // single delivery with perfecting on, overriding the SetActive call just above.
            if (_isPerfecting && !_isDoubleDelivery && DoubleDeliveryObjects.Contains(go))
            {
                go.SetActive(!_isPerfecting);
            }
        });
    }

    public void StartPrinting()
    {
        // Starting is ignored while any of the three timelines is playing; calling Stop before
        // Play restarts the start timeline from its beginning.
        if (PrintStartPD.state != PlayState.Playing
            && PrintStopPD.state != PlayState.Playing
            && PrintLoopPD.state != PlayState.Playing)
        {
            PaperlineGameObjects.ForEach(go =>
            {
                go.SetActive(true);
            });

            PrintStartPD.Stop();
            PrintStartPD.Play();
        }
    }
    public void StopPrinting()
    {
        if (PrintLoopPD.state == PlayState.Playing)
        {
            PrintLoopPD.Stop();
            PrintStopPD.Play();
        }
    }

    public void SetPrintingSpeed(float printingSpeed)
    {
        if (PrintLoopPD.playableGraph.IsValid())
            PrintLoopPD?.playableGraph.GetRootPlayable(0).SetSpeed(printingSpeed);
    }
}
