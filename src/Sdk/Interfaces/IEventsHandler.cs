/*
 * Marker interface that adds nothing to IDisposable.
 */
namespace Plugin.Sdk.Interfaces;

public interface IEventsHandler : IDisposable;
