/*
 * Serializable base for timed events: an expiration time, the moment the event became inactive,
 * and a status of which only Active counts as active. Subclasses extend the logging and choose a
 * view, which defaults to First.
 */
using System;
using UnityEngine;

namespace LORRETEC.Core.Models.GameplayEvents
{
    [Serializable]
    public class BaseGameplayEvent
    {
        public DateTime expirationTime;
        public DateTime inactiveStartDate;
        public GameplayEventStatusType status;

        public bool IsActive
        {
            get { return status == GameplayEventStatusType.Active;}
        }

        public virtual void PrintToLog()
        {
            Debug.Log("expirationTime:"+expirationTime.ToString());
            Debug.Log("status:"+status);
            Debug.Log("inactiveStartDate:" + inactiveStartDate);
        }

        public virtual GameplayEventViewType GetMaxView()
        {
            return GameplayEventViewType.First;
        }
    }
}
