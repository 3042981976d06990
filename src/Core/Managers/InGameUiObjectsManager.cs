/*
 * Keeps screen-space UI elements following objects in the 3D world. Callers build an
 * InGameUiObject with CreateInGameUiObject, then AttachInGameUiObject parents its transform under
 * the game canvas and adds it to the tracked list. Every Update projects each tracked object's
 * world position plus offset through Camera.main, records its distance as a negative depth, and
 * reorders siblings so nearer elements draw over farther ones. Initialize must be called with the
 * UIHolder before the first Update, since the list and canvas are set only there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LORRETEC.Ui.Controllers.Shared;
using LORRETEC.Core.Models;


namespace LORRETEC.Core.Managers
{

    public class InGameUiObjectsManager : MonoBehaviour
    {        
        private Canvas gameCanvas;
        private List<InGameUiObject> uiObjects;

        public InGameUiObjectsManager()
        {
        } 

        #region Unity events

        private void Update()
        {
            this.UpdateUiObjects();
        }

        #endregion

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="uIHolder"></param>
        public void Initialize(UIHolder uIHolder)
        {
            this.gameCanvas = uIHolder.gameCanvas;
            // 60 is only the starting capacity; the list grows past it.
            this.uiObjects = new List<InGameUiObject>(60);
        }

        /// <summary>
        /// Create ui object  
        /// </summary>
        /// <param name="uiObjectTransform"></param>
        /// <param name="inGameObjectTransform"></param>
        /// <param name="vOffset"></param>
        /// <param name="scale"></param>
        /// <returns></returns>
        public InGameUiObject CreateInGameUiObject(Transform uiObjectTransform, Transform inGameObjectTransform, Vector3 vOffset, Vector3 scale)
        {
            // The result is neither tracked nor parented until AttachInGameUiObject is called.
            var uiObject = new InGameUiObject()
            {
                inGameObjectTransform = inGameObjectTransform,
                vOffset = vOffset,
                uiObjectTransform = uiObjectTransform,
                depth = 0
            };
            uiObject.uiObjectTransform.localScale = scale;
            return uiObject;
        }
        
        /// <summary>
        /// Attach ui object for rendering 
        /// </summary>
        /// <param name="uiObject"></param>
        public void AttachInGameUiObject(InGameUiObject uiObject)
        {
            uiObject.uiObjectTransform.SetParent(this.GetTransformForGameUiObject(), false);            
            this.uiObjects.Add(uiObject);
            // Positions the element immediately instead of waiting for the next Update.
            this.UpdateUiObject(uiObject);
        }

        /// <summary>
        /// Dettach ui object for rendering 
        /// </summary>
        /// <param name="uiObject"></param>
        public void DetachInGameUiObject(InGameUiObject uiObject)
        {
            // This only stops updates; the transform stays under the canvas at its last position,
            // and hiding or destroying it is left to the caller.
            this.uiObjects.Remove(uiObject);
        }

        public Transform GetTransformForGameUiObject()
        {
            return this.gameCanvas.transform;
        }
        #region Private
        private void UpdateUiObjects()
        {
            foreach(var uiObject in this.uiObjects)
            {
                UpdateUiObject(uiObject);
            }
            // Ascending depth puts the farthest first: distances 10 and 4 give depths -10 and -4,
            // so the far element gets sibling index 0 and the near one index 1, drawn later and on
            // top. List.Sort is unstable, so elements with equal depths may swap.
            uiObjects.Sort((x, y) => x.depth.CompareTo(y.depth));
            for (int i = 0; i < uiObjects.Count; i++)
            {
                uiObjects[i].uiObjectTransform.SetSiblingIndex(i);
            }
        }

        private void UpdateUiObject(InGameUiObject uiObject)
        { 
            var finalWorldPosition = uiObject.inGameObjectTransform.position + uiObject.vOffset;
            var finalScreenCoordinatePosition = Camera.main.WorldToScreenPoint(finalWorldPosition);
            // The z from WorldToScreenPoint is the distance from the camera in world units, not a
            // screen coordinate, so it is cleared before use as a position.
            finalScreenCoordinatePosition.z = 0;
            // Update Position
            uiObject.uiObjectTransform.position = finalScreenCoordinatePosition;

            // Update Depth
            var distToCamera = (finalWorldPosition-Camera.main.transform.position).magnitude;            
            // Negated so that sorting in ascending order runs from far to near.
            uiObject.depth = -distToCamera;
        }
        #endregion
    }
}
