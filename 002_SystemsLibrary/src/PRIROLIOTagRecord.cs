/*
 * Carries a single integer tag, zero in a default instance.
 */
namespace SystemsLibrary {
    public struct PRIROLIOTagRecord {
        public int F00;
    }
}
