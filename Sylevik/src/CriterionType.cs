/// <summary>
/// Enumerates four criterion kinds, with explicit numeric values from zero through three.
/// </summary>
public enum CriterionType {
    Text = 0,
    Range = 1,
    Number = 2,
    Bool = 3

}
