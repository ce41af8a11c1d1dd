// Stand-in for ParadoxNotion's OperationTools: real arithmetic and comparison by the chosen method.
namespace ParadoxNotion
{
    public enum OperationMethod
    {
        Set,
        Add,
        Subtract,
        Multiply,
        Divide
    }

    public enum CompareMethod
    {
        EqualTo,
        GreaterThan,
        LessThan,
        GreaterOrEqualTo,
        LessOrEqualTo
    }

    public static class OperationTools
    {
        public static string GetOperationString(OperationMethod a_method)
        {
            switch (a_method)
            {
                case OperationMethod.Set: return " = ";
                case OperationMethod.Add: return " + ";
                case OperationMethod.Subtract: return " - ";
                case OperationMethod.Multiply: return " * ";
                default: return " / ";
            }
        }

        public static string GetOperationEqualsString(OperationMethod a_method)
        {
            return a_method == OperationMethod.Set ? " = " : " " + GetOperationString(a_method).Trim() + "= ";
        }

        public static string GetCompareString(CompareMethod a_method)
        {
            switch (a_method)
            {
                case CompareMethod.EqualTo: return " == ";
                case CompareMethod.GreaterThan: return " > ";
                case CompareMethod.LessThan: return " < ";
                case CompareMethod.GreaterOrEqualTo: return " >= ";
                default: return " <= ";
            }
        }

        public static float Operate(float a_a, float a_b, OperationMethod a_method)
        {
            switch (a_method)
            {
                case OperationMethod.Set: return a_b;
                case OperationMethod.Add: return a_a + a_b;
                case OperationMethod.Subtract: return a_a - a_b;
                case OperationMethod.Multiply: return a_a * a_b;
                default: return a_b != 0f ? a_a / a_b : 0f;
            }
        }

        public static int Operate(int a_a, int a_b, OperationMethod a_method)
        {
            switch (a_method)
            {
                case OperationMethod.Set: return a_b;
                case OperationMethod.Add: return a_a + a_b;
                case OperationMethod.Subtract: return a_a - a_b;
                case OperationMethod.Multiply: return a_a * a_b;
                default: return a_b != 0 ? a_a / a_b : 0;
            }
        }

        public static bool Compare(float a_a, float a_b, CompareMethod a_method, float a_floatingPoint = 0.05f)
        {
            switch (a_method)
            {
                case CompareMethod.EqualTo: return System.Math.Abs(a_a - a_b) <= a_floatingPoint;
                case CompareMethod.GreaterThan: return a_a > a_b;
                case CompareMethod.LessThan: return a_a < a_b;
                case CompareMethod.GreaterOrEqualTo: return a_a >= a_b;
                default: return a_a <= a_b;
            }
        }

        public static bool Compare(int a_a, int a_b, CompareMethod a_method)
        {
            switch (a_method)
            {
                case CompareMethod.EqualTo: return a_a == a_b;
                case CompareMethod.GreaterThan: return a_a > a_b;
                case CompareMethod.LessThan: return a_a < a_b;
                case CompareMethod.GreaterOrEqualTo: return a_a >= a_b;
                default: return a_a <= a_b;
            }
        }
    }
}
