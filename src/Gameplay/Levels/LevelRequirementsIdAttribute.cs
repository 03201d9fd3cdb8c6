/*
 * Member-less Unity PropertyAttribute that only tags serialized fields, with no data of its own.
 */
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Levels
{
    public class LevelRequirementsIdAttribute : PropertyAttribute
    {
    }
}
