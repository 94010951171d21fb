/*
 * Declares an empty public class with no members or state.
 */
namespace Budgets
{
    public class BudgetMgnt
    {
    }
}
