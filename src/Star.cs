/*
 * Subclasses ItemBase without adding any members or behaviour.
 */
using UnityEngine;

public class Star : ItemBase {

}
