/*
 * Retry settings of a backend request: the collision cap and time slot of its exponential
 * backoff and how many times it is retried.
 */
namespace Fenrivel.Config
{
    public interface IAWSRetryConfig
    {
        int m_maxCollisionth { get; }
        float m_collisionTimeSlot { get; }
        int m_maxRetry { get; }
    }
}
