using System;

namespace Foundry.Core.Shared.Models
{
    /// <summary>
    /// Interface used to declare parent entity definition in case of changes
    /// </summary>
    public interface IRaiseParentEntityChangedEvent
    {
        /// <summary>
        /// Parent entity type
        /// </summary>
        string EventParentEntityType { get; }
        /// <summary>
        /// Parent entity id
        /// </summary>
        Guid EventParentEntityId { get; }
        /// <summary>
        /// Parent entity loadable property name
        /// </summary>
        string EventParentEntityProperty { get; }
    }
}
