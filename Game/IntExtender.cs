/// <summary>
/// Returns 2^32 divided by n, truncated; 3627 gives 1184165.
/// </summary>
public static class IntExtender {
  public static int Inv32(this int n) {
    return (int)(4294967296L / n);
  }
}
