// Stand-in for the ArabicSupport text plugin: only its namespace is imported, nothing is called.
namespace ArabicSupport { public static class ArabicFixer { } }
