/*
 * Shows a floating "+reward" label over a scene object, lifts and fades it each frame, then calls
 * back when its time runs out. SetUp must run first: it builds the in-game UI object that ties
 * this transform to the scene object and starts the countdown. OnEnable and OnDisable attach and
 * detach that object from the shared manager.
 */
using System;
using UnityEngine;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Ui.View.Game;

namespace LORRETEC.Ui.Scene {

    public class GraveReward : MonoBehaviour {

        public GraveRewardView graveRewardView;
        public float speed;
        public float time;

        private InGameUiObject inGameUiObject;
        private Action callback;

        private float timeLeft;
        private bool inProgress;

        private InGameUiObjectsManager InGameUiObjectsManager {
            get { return GameManager.Instance.InGameUiObjectsManager; }
        }

        public bool InPregress {
            get { return inProgress; }
        }

        private void OnEnable() {
            Attach();
        }

        private void OnDisable() {
            Detach();
        }

        private void Update() {
            if (inProgress) {
                Animate();
            }
        }

        public void SetUp(Transform sceneObjectTransform, Vector3 vOffset, float reward, Action callback) {
            // Detaching the object from any earlier SetUp before replacing it stops a reused
            // component from leaving the old object attached.
            Detach();

            this.callback = callback;

            graveRewardView.text.text = "+" + reward;
            inGameUiObject = InGameUiObjectsManager.CreateInGameUiObject(transform, sceneObjectTransform, vOffset, Vector3.one);
            Attach();

            inProgress = true;
            timeLeft = time;
        }

        private void Detach() {
            if (inGameUiObject != null) {
                InGameUiObjectsManager.DetachInGameUiObject(inGameUiObject);
            }
        }

        private void Attach() {
            if (inGameUiObject != null) {
                InGameUiObjectsManager.AttachInGameUiObject(inGameUiObject);
            }
        }

        private void Animate() {
            // Rising changes the offset from the scene object rather than this transform, so the
            // label keeps following the object while climbing at speed units per second.
            inGameUiObject.vOffset += new Vector3(0f, speed * Time.deltaTime, 0f);
            timeLeft -= Time.deltaTime;

            Color c = graveRewardView.text.color;
            // Alpha stays 1 until the last second and then equals the time left. With time 2, the
            // label is opaque for one second and at half alpha when 0.5 s remain.
            c.a = timeLeft > 1f ? 1f : timeLeft;
            graveRewardView.text.color = c;

            // Clearing inProgress before the callback runs means the callback fires once per
            // SetUp.
            if (timeLeft <= 0f) {
                inProgress = false;

                if (callback != null) {
                    callback();
                }
            }
        }
        
    }

}
