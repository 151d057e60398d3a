/*
 * Contract for an AI that exposes its character and an Update step.
 */
namespace Evolution
{
    public interface IArtificialIntelligence
    {
        ICharacter Character { get; }

        void Update();
    }
}
