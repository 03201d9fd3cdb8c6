/*
 * Combines requirements: IsSatisfied needs all of them to hold, while the typed checks test only
 * those of one exact runtime type. An empty set is satisfied.
 */
using System;
using System.Collections.Generic;

namespace com.fenvito.blackbox.Gameplay.Levels.Requirements
{
    public class AggregatedRequirement : IRequirement
    {
        private readonly IRequirement[] _requirements;
        /// <summary>
        /// Grouping uses GetType, so a query for a base type does not match subclasses.
        /// </summary>
        private readonly Dictionary<Type, List<IRequirement>> _requirementsByType;

        public AggregatedRequirement(params IRequirement[] requirements)
        {
            _requirements = requirements;
            _requirementsByType = new Dictionary<Type, List<IRequirement>>();
                
            foreach (var requirement in _requirements)
            {
                 var type = requirement.GetType();

                if (!_requirementsByType.ContainsKey(type))
                {
                    _requirementsByType[type] = new List<IRequirement>(3);
                }

                _requirementsByType[type].Add(requirement);
            }
        }

        public bool IsSatisfied()
        {
            foreach (var requirement in _requirements)
            {
                // Stops at the first requirement that fails.
                if (!requirement.IsSatisfied()) return false;
            }

            return true;
        }

        public bool IsSatisfied<T>() where T : IRequirement
        {
            return IsSatisfied(typeof (T));
        }

        public bool IsSatisfied(Type requirementType)
        {
            List<IRequirement> requirements;

            // A type with no requirements counts as satisfied.
            if (_requirementsByType.TryGetValue(requirementType, out requirements))
            {
                foreach (var requirement in requirements)
                {
                    if (!requirement.IsSatisfied()) return false;
                }
            }

            return true;
        }
    }
}
