// Stand-in for the cloud service song books are published to (sign-in, then upload of the book): no such
// service can be had here, so every publish is refused and the caller shows RefusedMessage.
namespace SongBookCloud;

public static class PublishService
{
    public const string RefusedMessage = "Song book publishing is not available: there is no cloud service to publish to.";

    public static Task<bool> Publish(string title, IReadOnlyList<string> songs, CancellationToken cancelToken) => Task.FromResult(false);
}
