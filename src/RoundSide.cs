public enum RoundSide { none, left, right }
