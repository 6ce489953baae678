/*
 * Applies a binary arithmetic operator to two values of type T by building and compiling a LINQ
 * expression tree; a T lacking that operator makes Expression.Add and the others throw when
 * called.
 */
using UnityEngine;
using System.Linq.Expressions;
using System;

/*Classe permettant d'effectuer un opérateur quelconque sur un objet d'un type quelconque (Tests).
 * 
 */
public class Operator<T> {

	private delegate BinaryExpression FOp(ParameterExpression paramA, ParameterExpression paramB);

	private static T Op(T a, T b, FOp op) {
		var paramA = Expression.Parameter(typeof(T), "a");
		var paramB = Expression.Parameter(typeof(T), "b");
		var body = op(paramA, paramB);
		// Compiled anew on every call, with no delegate kept.
		var operation = Expression.Lambda<Func<T, T, T>>(body, paramA, paramB).Compile();
		return operation(a, b);
	}

	public static T Add(T a, T b) {
		return Op (a, b, Expression.Add);
	}

	public static T Subtract(T a, T b) {
		return Op (a, b, Expression.Subtract);
	}

	public static T Multiply(T a, T b) {
		return Op (a, b, Expression.Multiply);
	}

	public static T Divide(T a, T b) {
		return Op (a, b, Expression.Divide);
	}
}
