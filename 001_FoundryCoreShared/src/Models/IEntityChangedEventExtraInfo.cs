namespace Foundry.Core.Shared.Models
{
    /// <summary>
    /// Interface used to add ExtraInfo to the entity
    /// </summary>
    public interface IEntityChangedEventExtraInfo
    {
        /// <summary>
        /// Extra information for entity event body
        /// </summary>
        string ExtraInfo { get; }
    }
}
