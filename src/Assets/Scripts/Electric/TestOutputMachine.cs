/*
 * Adds no behaviour to Wireable; it only provides a separate component type.
 */
using UnityEngine;

public class TestOutputMachine : Wireable { }
