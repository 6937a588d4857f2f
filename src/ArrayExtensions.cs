/*
 * Array helpers: HasIndex bounds-checks an index, and Choice picks one element at random.
 */
namespace SimpleUi
{
    public static class ArrayExtensions
    {
        public static bool HasIndex<T>(this T[] array, int index)
        {
            return index >= 0 && index < array.Length;
        }

        /// <summary>
        /// A random element, drawn with UnityEngine.Random.
        /// </summary>
        public static T Choice<T>(this T[] array)
        {
            // Range's int upper bound is exclusive, so each index from 0 to Length - 1 can be
            // drawn.
            return array[UnityEngine.Random.Range(0, array.Length)];
        }
    }
}
