using System;

namespace Assets.Code.Init {
  /// All information provided by the user in the age gate.
  public struct AgeGateData {
    public readonly DateTime dateOfBirth;
    public readonly Gender gender;
    public readonly Age age;

    public AgeGateData(DateTime dateOfBirth, Gender gender) {
      this.dateOfBirth = dateOfBirth;
      this.gender = gender;
      // Falls back to age 0 when the age cannot be calculated.
      age = Age.calculate(dateOfBirth, DateTime.Now).rightValue.getOrElse(new Age(0));
    }
  }
}
