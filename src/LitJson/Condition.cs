/*
 * Names five contexts: inside an array or object, or at a property or value.
 */
namespace LitJson
{
    internal enum Condition {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
