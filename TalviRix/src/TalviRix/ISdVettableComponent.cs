/*
 * Components that check themselves and return a vetting report of runtime messages.
 */
namespace TalviRix {

public interface ISdVettableComponent {
    ISdVettingReport Vet ();
}

}
