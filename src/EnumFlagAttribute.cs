/*
 * Empty Unity PropertyAttribute that only marks fields and carries no data.
 */
using UnityEngine;


public class EnumFlagAttribute : PropertyAttribute { }
