/*
 * Wraps PowerPoint interop calls that read a shape's name and read or replace its text, returning
 * empty strings instead of failing when a shape has no usable name or text frame.
 */
using System;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;
using System.Runtime;
using System.Runtime.InteropServices;

static class PowerPointShapeHelper {
	public static String GetShapeName(ShapeRange ps) {
		// AutoShapes always yield an empty name, and so does a shape whose Name throws
		// NotImplementedException.
		if (ps.Type != MsoShapeType.msoAutoShape) {
			try {
				return ps.Name;
			} catch (NotImplementedException) { }
		}
		return String.Empty;
	}

	public static String GetShapeText(Shape ps) {
		if (ps.HasTextFrame == MsoTriState.msoTrue) {
			TextFrame tf = ps.TextFrame;
			if (tf != null) {
				try {
					TextRange tr = tf.TextRange;
					if (tr != null) {
						try {
							return tr.Text;
						} finally {
							ComObjects.Release(tr);
						}
					}
				} finally {
					ComObjects.Release(tf);
				}
			}
		}
		return String.Empty;
	}

	public static void SetShapeText(Shape ps, string text) {
		if (ps.HasTextFrame == MsoTriState.msoTrue) {
			TextFrame tf = ps.TextFrame;
			if (tf != null) {
				try {
					TextRange tr = tf.TextRange;
					if (tr != null) {
						try {
							tr.Text = text;
						} finally {
							ComObjects.Release(tr);
						}
					}
				} finally {
					ComObjects.Release(tf);
				}
			}
		}
	}
}
