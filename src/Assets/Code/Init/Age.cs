using System;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Init {
  public enum Gender { Male, Female, Other }

  /// <summary>
  /// Age in whole years.
  /// </summary>
  public struct Age {
    public readonly int years;
    public Age(int years) { this.years = years; }

    /// <summary>
    /// Full years from the date of birth to now; an error when the birth date is after now.
    /// </summary>
    public static Either<string, Age> calculate(DateTime dateOfBirth, DateTime now) {
      if (dateOfBirth > now) return F.left<string, Age>($"Date of birth {dateOfBirth:d} is after {now:d}");
      var years = now.Year - dateOfBirth.Year;
      if (now.Month < dateOfBirth.Month || now.Month == dateOfBirth.Month && now.Day < dateOfBirth.Day) years--;
      return F.right<string, Age>(new Age(years));
    }

    public override string ToString() => $"{nameof(Age)}({years})";
  }
}
