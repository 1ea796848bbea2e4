/*
 * Composes the tile-pattern textures that FloorTileMng.CreareTileTex lays on a floor, wall or roof.
 * Every pattern method goes through ONE composing routine, Lay: it lays the method's tile textures
 * into one square repeat unit of the pattern, with joints lineWidth pixels wide between the tiles,
 * in the layout the method's name tells (table Layouts below: straight lay ZhiPu, staggered rows
 * GongZiPu/CuoWeiPu/JiaoCuoPu, parallel rows PingXingPu, herringbone YuGuPin, windmill FengChePu,
 * basket weave BianZhiPu/JingZiPu/HengShuPu, big brick with small brick inlaid DaZhuanQianXiaoZhuan,
 * ladder TiZiPu, cube face MoFang, cubes LiTiPu, hexagons LiuBianPu, triangles SanJiaoPu, ...), and in
 * the straight lay where the name tells none (a name missing from the table, or JinJinXiangYi).
 * SetMat maps the unit onto one tile-size square of the surface (matInfo.width x height, through
 * MeshGenerator.T_BuildUV) and repeats it, so the unit's pixel size comes from the tile textures,
 * not from the object; the object only names the texture. noBorderImage receives the same unit
 * without joints.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FloorTiledMgr
{
	/// <summary>One tile of a repeat unit: a polygon in cells, the texture slot laid on it, and
	/// whether it is inlaid over the tiles laid before it (then every edge of it gets a joint).</summary>
	private class Piece
	{
		public Vector2[] poly;
		public int tex;
		public bool inlay;
	}

	/// <summary>A square repeat unit of n x n cells. Tiles may cross its border; they wrap.</summary>
	private class Layout
	{
		public int n;
		public List<Piece> pieces = new List<Piece>();
		public Layout(int n) { this.n = n; }

		public Layout Poly(int tex, params float[] xy) { return Add(tex, false, xy); }
		public Layout Rect(float x, float y, float w, float h, int tex) { return Add(tex, false, x, y, x + w, y, x + w, y + h, x, y + h); }
		public Layout Inlay(float x, float y, float w, float h, int tex) { return Add(tex, true, x, y, x + w, y, x + w, y + h, x, y + h); }

		public Layout Add(int tex, bool inlay, params float[] xy)
		{
			var poly = new Vector2[xy.Length / 2];
			float area = 0;
			for (int i = 0; i < poly.Length; i++)
				poly[i] = new Vector2(xy[2 * i], xy[2 * i + 1]);
			for (int i = 0; i < poly.Length; i++)
			{
				Vector2 a = poly[i], b = poly[(i + 1) % poly.Length];
				area += a.x * b.y - b.x * a.y;
			}
			// Counter-clockwise, so the outward normal of edge a->b is (dy, -dx).
			if (area < 0)
				Array.Reverse(poly);
			pieces.Add(new Piece { poly = poly, tex = tex, inlay = inlay });
			return this;
		}

		/// <summary>The same unit mirrored on its diagonal (rows become columns).</summary>
		public Layout T()
		{
			var l = new Layout(n);
			foreach (var p in pieces)
			{
				var xy = new float[p.poly.Length * 2];
				for (int i = 0; i < p.poly.Length; i++) { xy[2 * i] = p.poly[i].y; xy[2 * i + 1] = p.poly[i].x; }
				l.Add(p.tex, p.inlay, xy);
			}
			return l;
		}
	}

	#region layout families

	/// <summary>Straight lay of k textures: square tiles, cell (i, j) takes texture (i + j) mod k.</summary>
	private static Layout Straight(int k)
	{
		k = Math.Max(k, 1);
		var l = new Layout(k);
		for (int i = 0; i < k; i++)
			for (int j = 0; j < k; j++)
				l.Rect(i, j, 1, 1, (i + j) % k);
		return l;
	}

	/// <summary>Rows of the given heights, bottom up; row r holds bricks brick cells long (0: the whole
	/// unit) starting at shift[r], with texture tex[r]. The unit is as wide as the rows are high.</summary>
	private static Layout Rows(float[] h, float brick, float[] shift, params int[] tex)
	{
		float sum = 0;
		foreach (var v in h) sum += v;
		var l = new Layout((int)sum);
		if (brick <= 0) brick = l.n;
		float y = 0;
		for (int r = 0; r < h.Length; r++)
		{
			float s = shift[r % shift.Length];
			for (float x = s; x < s + l.n - 0.001f; x += brick)
				l.Rect(x, y, brick, h[r], tex[r % tex.Length]);
			y += h[r];
		}
		return l;
	}

	/// <summary>Ladder: full-length rails (texture 0) on the given rows, and between them rungs one
	/// cell wide spanning the gap, cycling through the rung textures.</summary>
	private static Layout Ladder(int n, int[] rails, params int[] rungs)
	{
		var l = new Layout(n);
		int k = 0;
		for (int i = 0; i < rails.Length; i++)
		{
			l.Rect(0, rails[i], n, 1, 0);
			int gap = ((i + 1 < rails.Length ? rails[i + 1] : rails[0] + n) - rails[i]) - 1;
			if (gap > 0)
				for (int x = 0; x < n; x++)
					l.Rect(x, rails[i] + 1, 1, gap, rungs[k++ % rungs.Length]);
		}
		return l;
	}

	/// <summary>Windmill: four arms (n - w) x w turning round a centre square, which is cut into
	/// horizontal strips, one per centre texture.</summary>
	private static Layout Windmill(int n, int w, int[] arms, params int[] centre)
	{
		int a = n - w, c = n - 2 * w;
		var l = new Layout(n).Rect(0, 0, a, w, arms[0]).Rect(a, 0, w, a, arms[1]).Rect(w, a, a, w, arms[2]).Rect(0, w, w, a, arms[3]);
		float s = (float)c / centre.Length;
		for (int i = 0; i < centre.Length; i++)
			l.Rect(w, w + i * s, c, s, centre[i]);
		return l;
	}

	/// <summary>Basket weave: k x k blocks of k strips, horizontal (textures h) and vertical (textures v)
	/// alternating like a chessboard.</summary>
	private static Layout Basket(int k, int[] h, int[] v)
	{
		var l = new Layout(2 * k);
		for (int b = 0; b < 4; b++)
		{
			int bx = b % 2 * k, by = b / 2 * k;
			for (int s = 0; s < k; s++)
				if (b == 0 || b == 3) l.Rect(bx, by + s, k, 1, h[s % h.Length]);
				else l.Rect(bx + s, by, 1, k, v[s % v.Length]);
		}
		return l;
	}

	/// <summary>Herringbone of 2 x 1 bricks: horizontal bricks (textures h) and vertical ones
	/// (textures v) stepping up the diagonal.</summary>
	private static Layout Herringbone(int[] h, int[] v)
	{
		var l = new Layout(4);
		for (int s = 0; s < 4; s++)
			l.Rect(s, s, 2, 1, h[s % h.Length]).Rect(s, s + 1, 1, 2, v[s % v.Length]);
		return l;
	}

	/// <summary>Big bricks 4 x 4 (texture big), blocks x blocks of them, with a small brick of the given
	/// size inlaid on each corner where four meet: a square ('s'), a diamond ('d') or a square cut into
	/// two triangles ('t', small[0] below the diagonal, small[1] above). Corners take small textures
	/// in chessboard order.</summary>
	private static Layout Inlaid(int blocks, float size, int big, int[] small, char shape)
	{
		var l = new Layout(4 * blocks);
		for (int i = 0; i < blocks; i++)
			for (int j = 0; j < blocks; j++)
				l.Rect(4 * i, 4 * j, 4, 4, big);
		float r = size / 2;
		for (int i = 0; i < blocks; i++)
			for (int j = 0; j < blocks; j++)
			{
				float x = 4 * i, y = 4 * j;
				int t = small[(i + j) % small.Length];
				if (shape == 'd') l.Add(t, true, x, y - r, x + r, y, x, y + r, x - r, y);
				else if (shape == 't') l.Add(small[0], true, x - r, y - r, x + r, y - r, x + r, y + r).Add(small[small.Length - 1], true, x - r, y - r, x + r, y + r, x - r, y + r);
				else l.Inlay(x - r, y - r, size, size, t);
			}
		return l;
	}

	/// <summary>Hopscotch: big 2 x 2 bricks, each with a small 1 x 1 brick at its lower right.</summary>
	private static Layout Hopscotch(int big, int small)
	{
		var l = new Layout(5);
		for (int k = 0; k < 5; k++)
			l.Rect(2 * k % 5, k, 2, 2, big).Rect((2 * k + 2) % 5, k, 1, 1, small);
		return l;
	}

	/// <summary>Cube face: n x n blocks in chessboard order, block A from textures a, block B from
	/// textures b. A block of one texture is one big brick; of more, n x n small bricks in chessboard
	/// order, or n strips when bStrips.</summary>
	private static Layout MoFang(int n, int[] a, int[] b, bool bStrips = false)
	{
		var l = new Layout(2 * n);
		for (int blk = 0; blk < 4; blk++)
		{
			int bx = blk % 2 * n, by = blk / 2 * n;
			int[] t = blk == 0 || blk == 3 ? a : b;
			if (t.Length == 1) l.Rect(bx, by, n, n, t[0]);
			else if (t == b && bStrips)
				for (int s = 0; s < n; s++) l.Rect(bx, by + s, n, 1, t[s % t.Length]);
			else
				for (int i = 0; i < n; i++)
					for (int j = 0; j < n; j++) l.Rect(bx + i, by + j, 1, 1, t[(i + j) % t.Length]);
		}
		return l;
	}

	/// <summary>Cube face by tile counts, the digits after the texture count in the name (MoFangPu241:
	/// two textures, 4 tiles and 1): k x k blocks three cells wide, block (i, j) of texture (i + j) mod k,
	/// cut into that texture's count of tiles, a grid where the count is a square, else strips that
	/// turn from block to block.</summary>
	private static Layout Cube(params int[] counts)
	{
		int k = counts.Length;
		var l = new Layout(3 * k);
		for (int i = 0; i < k; i++)
			for (int j = 0; j < k; j++)
			{
				int t = (i + j) % k, c = counts[t], g = (int)Math.Round(Math.Sqrt(c));
				float s = 3f / (g * g == c ? g : c);
				for (int p = 0; p < c; p++)
					if (g * g == c) l.Rect(3 * i + p % g * s, 3 * j + p / g * s, s, s, t);
					else if ((i + j) % 2 == 0) l.Rect(3 * i, 3 * j + p * s, 3, s, t);
					else l.Rect(3 * i + p * s, 3 * j, s, 3, t);
			}
		return l;
	}

	// Hexagon centres of the unit 4 x 4 and the corners of a hexagon round (0, 0).
	private static readonly float[] HexCentres = { 0, 0, 2, 0, 1, 2, 3, 2 };
	private static readonly float[] Hex = { 1, -0.75f, 1, 0.75f, 0, 1.25f, -1, 0.75f, -1, -0.75f, 0, -1.25f };

	/// <summary>Hexagons; with cubes, each hexagon is cut into three rhombi (top, left, right: textures
	/// 0, 1, 2), the tumbling-blocks picture of a cube; with turn, the three textures take the three
	/// rhombi in turn from hexagon to hexagon.</summary>
	private static Layout Hexagons(bool cubes, bool turn = false)
	{
		var l = new Layout(4);
		for (int c = 0; c < HexCentres.Length; c += 2)
		{
			float cx = HexCentres[c], cy = HexCentres[c + 1];
			var v = new float[12];
			for (int i = 0; i < 12; i += 2) { v[i] = cx + Hex[i]; v[i + 1] = cy + Hex[i + 1]; }
			if (!cubes) { l.Poly(0, v); continue; }
			for (int r = 0; r < 3; r++)
			{
				int a = (2 * r + 1) % 6, b = (2 * r + 2) % 6, d = (2 * r + 3) % 6;
				l.Poly(turn ? (r + c / 2) % 3 : r, cx, cy, v[2 * a], v[2 * a + 1], v[2 * b], v[2 * b + 1], v[2 * d], v[2 * d + 1]);
			}
		}
		return l;
	}

	/// <summary>Squares cut on a diagonal into two triangles (texture 0 below, 1 above); with alternate,
	/// the diagonal turns from cell to cell.</summary>
	private static Layout Triangles(bool alternate)
	{
		int n = alternate ? 2 : 1;
		var l = new Layout(n);
		for (int x = 0; x < n; x++)
			for (int y = 0; y < n; y++)
				if ((x + y) % 2 == 0) l.Poly(0, x, y, x + 1, y, x + 1, y + 1).Poly(1, x, y, x + 1, y + 1, x, y + 1);
				else l.Poly(0, x, y, x + 1, y, x, y + 1).Poly(1, x + 1, y, x + 1, y + 1, x, y + 1);
		return l;
	}

	#endregion

	private static readonly float[] One = { 0 };

	/// <summary>The layout of each pattern method, by method name.</summary>
	private static readonly Dictionary<string, Func<Layout>> Layouts = new Dictionary<string, Func<Layout>>
	{
		// one texture
		{ "ZhiPu", () => Straight(1) },
		{ "SanLiuJiuPu", () => new Layout(2).Poly(0, 1, 0, 2, 1, 1, 2, 0, 1).Poly(0, 0, -1, 1, 0, 0, 1, -1, 0) },
		{ "XuanFengPu", () => Windmill(3, 1, new[] { 0, 0, 0, 0 }, 0) },
		{ "GongZiPu", () => Rows(new[] { 1f, 1 }, 2, new[] { 0f, 1 }, 0) },
		{ "LiuBianPu", () => Hexagons(false) },
		// staggered and parallel rows
		{ "JiaoCuoPu", () => Rows(new[] { 1f, 1 }, 1, new[] { 0f, 0.5f }, 0, 1) },
		{ "CuoWeiPu", () => Rows(new[] { 1f, 1, 1, 1 }, 2, new[] { 0f, 0.5f, 1, 1.5f }, 0, 1) },
		{ "PingXingCuoWei21", () => Rows(new[] { 1f, 1 }, 2, new[] { 0f, 1 }, 0, 1) },
		{ "JiaoCuoPu211", () => Rows(new[] { 1f, 1 }, 2, new[] { 0f, 1 }, 0, 1) },
		{ "JiaoCuoPu222", () => Rows(new[] { 2f, 2 }, 4, new[] { 0f, 2 }, 0, 1) },
		{ "JiaoCuoPu242", () => Rows(new[] { 4f, 2 }, 6, new[] { 0f, 3 }, 0, 1) },
		{ "JiaoCuoPu281", () => Rows(new[] { 8f, 1 }, 9, new[] { 0f, 4.5f }, 0, 1) },
		{ "JiaoCuoPu282", () => Rows(new[] { 8f, 2 }, 10, new[] { 0f, 5 }, 0, 1) },
		{ "JiaoCuoPu3222", () => Rows(new[] { 2f, 2, 2 }, 6, new[] { 0f, 2, 4 }, 0, 1, 2) },
		{ "ShuangPinGongZi1", () => Rows(new[] { 0.5f, 0.5f, 0.5f, 0.5f }, 2, new[] { 0f, 0, 1, 1 }, 0, 1) },
		{ "ShuangPinGongZi2", () => Rows(new[] { 0.5f, 0.5f, 0.5f, 0.5f }, 2, new[] { 0f, 0, 1, 1 }, 0, 1).T() },
		{ "PingXingPu1", () => Rows(new[] { 1f, 1 }, 0, One, 0, 1) },
		{ "PingXingPu221", () => Rows(new[] { 2f, 1 }, 0, One, 0, 1) },
		{ "PingXingPu223", () => Rows(new[] { 2f, 3 }, 0, One, 0, 1) },
		{ "PingXingPu3511", () => Rows(new[] { 5f, 1, 1 }, 0, One, 0, 1, 2) },
		{ "PingXingPu41111", () => Rows(new[] { 1f, 1, 1, 1 }, 0, One, 0, 1, 2, 3) },
		{ "PingXing71", () => Rows(new[] { 1f, 1, 1, 1, 1, 1, 1 }, 0, One, 0, 1, 2, 3, 4, 5, 6) },
		// ladders
		{ "TiZiPu2", () => Ladder(2, new[] { 0 }, 1, 2) },
		{ "TiZiPu3", () => Ladder(3, new[] { 0 }, 1) },
		{ "TiZiPu4", () => Ladder(4, new[] { 0 }, 1, 2) },
		{ "TiZiPu5", () => Ladder(5, new[] { 0 }, 1, 2) },
		{ "TiZiPu7", () => Ladder(7, new[] { 0 }, 1, 2) },
		{ "TiZiPu8", () => Ladder(8, new[] { 0 }, 1, 2, 3) },
		{ "TiZiPuShuang", () => Ladder(4, new[] { 0, 2 }, 1) },
		// windmills
		{ "FengChePu", () => Windmill(3, 1, new[] { 0, 0, 0, 0 }, 1) },
		{ "FengChePu_2", () => Windmill(3, 1, new[] { 0, 1, 0, 1 }, 0) },
		{ "FengChePu3", () => Windmill(3, 1, new[] { 0, 0, 0, 0 }, 1) },
		{ "FengChePu4", () => Windmill(4, 1, new[] { 0, 0, 0, 0 }, 1) },
		{ "FengChePu7", () => Windmill(7, 2, new[] { 0, 0, 0, 0 }, 1) },
		{ "FengChePu8", () => Windmill(8, 2, new[] { 0, 1, 0, 1 }, 2, 3) },
		{ "FengChePu31", () => Windmill(3, 1, new[] { 0, 1, 2, 3 }, 4) },
		{ "FengChePu32", () => Windmill(5, 1, new[] { 0, 1, 2, 3 }, 4, 5, 6) },
		{ "FengCheQianXiaoZhuan3448", () => Windmill(4, 1, new[] { 0, 0, 0, 0 }, 1).Inlay(1.5f, 1.5f, 1, 1, 2) },
		// basket weaves
		{ "BianZhiPu", () => Basket(3, new[] { 0 }, new[] { 1 }) },
		{ "JingZiPu21", () => Basket(2, new[] { 0 }, new[] { 1 }) },
		{ "JingZiPu31", () => Basket(3, new[] { 0, 1, 2 }, new[] { 0, 1, 2 }) },
		{ "HengShuPin1", () => Basket(2, new[] { 0 }, new[] { 1 }) },
		{ "HengShuPu25", () => Basket(2, new[] { 0, 1 }, new[] { 2, 3 }) },
		{ "HengShuPu32", () => Basket(3, new[] { 0 }, new[] { 1 }) },
		{ "HengShuPu43", () => Basket(4, new[] { 0 }, new[] { 1 }) },
		{ "YuGuPin", () => Herringbone(new[] { 0, 2 }, new[] { 1 }) },
		// big brick with small brick inlaid
		{ "DaZhuanQianXiaoZhuan", () => Inlaid(1, 1, 0, new[] { 1 }, 's') },
		// _NMM: N x N big bricks, small brick MM: 01 square, 02 diamond, 03 two triangles
		{ "DaZhuanQianXiaoZhuan_201", () => Inlaid(2, 1, 0, new[] { 1, 2 }, 's') },
		{ "DaZhuanQianXiaoZhuan_202", () => Inlaid(2, 1, 0, new[] { 1, 2 }, 'd') },
		{ "DaZhuanQianXiaoZhuan_301", () => Inlaid(3, 1, 0, new[] { 1, 2 }, 's') },
		{ "DaZhuanQianXiaoZhuan_302", () => Inlaid(3, 1, 0, new[] { 1, 2 }, 'd') },
		{ "DaZhuanQianXiaoZhuan_303", () => Inlaid(3, 1, 0, new[] { 1, 2 }, 't') },
		{ "DaZhuanQianXiaoZhuan_304", () => Hopscotch(0, 1) },
		{ "DaZhuanQianXiaoSanJiaoZhuan", () => Inlaid(1, 1.5f, 0, new[] { 1, 2 }, 't') },
		{ "XingGuangCuiCan", () => Inlaid(1, 2, 0, new[] { 1 }, 'd') },
		{ "XingGuangCuiCan2", () => Inlaid(2, 2, 0, new[] { 1, 2 }, 'd') },
		// cube faces
		{ "MoFangPu211", () => Cube(1, 1) },
		{ "MoFangPu241", () => Cube(4, 1) },
		{ "MoFangPu246", () => Cube(4, 6) },
		{ "MoFangPu253", () => Cube(5, 3) },
		{ "MoFangPu3184", () => Cube(1, 8, 4) },
		{ "MoFangPu38122", () => Cube(8, 12, 2) },
		{ "MoFangPu3984", () => Cube(9, 8, 4) },
		{ "MoFangJuXing1", () => MoFang(3, new[] { 0, 1 }, new[] { 2, 3 }, true) },
		{ "MoFangJuXing2", () => MoFang(3, new[] { 0 }, new[] { 1, 2 }, true) },
		// cubes, triangles, chessboard
		{ "LiTiPu", () => Hexagons(true) },
		{ "SanWeiYiTi", () => Hexagons(true, true) },
		{ "SanWeiYiTi2", () => Hexagons(true, true).T() },
		{ "SanJiaoPu", () => Triangles(false) },
		{ "SanJiaoPu_2", () => Triangles(true) },
		{ "SanJiaoXingPuFa3", () => new Layout(1).Poly(0, 0, 0, 1, 0, 0.5f, 0.5f).Poly(1, 1, 0, 1, 1, 0.5f, 0.5f).Poly(0, 1, 1, 0, 1, 0.5f, 0.5f).Poly(1, 0, 1, 0, 0, 0.5f, 0.5f) },
		{ "JianGePu", () => Straight(2) },
	};

	private static readonly Color32 Joint = new Color32(200, 200, 200, 255);
	private const int MaxSize = 512;

	/// <summary>
	/// Lays the textures into the repeat unit of the named layout (the straight lay where there is
	/// none) and returns it; noBorderImage gets the unit without joints.
	/// </summary>
	private static Texture Lay(string name, GameObject obj, ref Texture2D noBorderImage, int lineWidth, params Texture2D[] texs)
	{
		Func<Layout> make;
		Layout lay = Layouts.TryGetValue(name, out make) ? make() : Straight(texs.Length);
		// A cell is as many pixels as the largest tile texture is wide, rounded up to 8 so that the
		// half and quarter cells of the layouts fall on pixel borders, and the unit stays at most MaxSize.
		int big = 8;
		foreach (var t in texs)
			if (t != null) big = Math.Max(big, Math.Max(t.width, t.height));
		int cell = Math.Max(8, Math.Min((big + 7) / 8 * 8, MaxSize / lay.n / 8 * 8));
		int size = cell * lay.n;
		var plain = new Color32[size * size];
		var joint = new bool[size * size];
		for (int i = 0; i < plain.Length; i++) plain[i] = Joint;
		var src = new Color32[texs.Length][];
		for (int i = 0; i < texs.Length; i++)
			src[i] = texs[i] != null ? texs[i].GetPixels32() : null;

		foreach (var p in lay.pieces)
		{
			Vector2 min = p.poly[0], max = p.poly[0];
			foreach (var v in p.poly) { min = Vector2.Min(min, v); max = Vector2.Max(max, v); }
			Texture2D tex = texs.Length > 0 ? texs[p.tex % texs.Length] : null;
			Color32[] px = texs.Length > 0 ? src[p.tex % texs.Length] : null;
			float bw = max.x - min.x, bh = max.y - min.y;
			// A long tile takes a long texture along its length.
			bool turn = tex != null && tex.width != tex.height && bw != bh && (bw > bh) != (tex.width > tex.height);
			for (int y = Mathf.FloorToInt(min.y * cell); y < Mathf.CeilToInt(max.y * cell); y++)
				for (int x = Mathf.FloorToInt(min.x * cell); x < Mathf.CeilToInt(max.x * cell); x++)
				{
					float qx = (x + 0.5f) / cell, qy = (y + 0.5f) / cell;
					if (!Inside(p.poly, qx, qy))
						continue;
					int idx = (y % size + size) % size * size + (x % size + size) % size;
					float u = (qx - min.x) / bw, v = (qy - min.y) / bh;
					if (turn) { float w = u; u = v; v = 1 - w; }
					plain[idx] = px == null ? new Color32(128, 128, 128, 255)
						: px[Mathf.Clamp((int)(v * tex.height), 0, tex.height - 1) * tex.width + Mathf.Clamp((int)(u * tex.width), 0, tex.width - 1)];
					joint[idx] = lineWidth > 0 && NearJoint(p, qx, qy, (float)lineWidth / cell);
				}
		}

		if (noBorderImage == null || noBorderImage.width != size || noBorderImage.height != size)
			noBorderImage = new Texture2D(size, size, TextureFormat.RGBA32, false);
		noBorderImage.SetPixels32(plain);
		noBorderImage.Apply();
		for (int i = 0; i < plain.Length; i++)
			if (joint[i]) plain[i] = Joint;
		var result = new Texture2D(size, size, TextureFormat.RGBA32, true);
		result.name = (obj != null ? obj.name + "_" : "") + name;
		result.wrapMode = TextureWrapMode.Repeat;
		result.SetPixels32(plain);
		result.Apply();
		return result;
	}

	/// <summary>Even-odd test of a point against a polygon.</summary>
	private static bool Inside(Vector2[] poly, float qx, float qy)
	{
		bool inside = false;
		for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
			if ((poly[i].y > qy) != (poly[j].y > qy) &&
			    qx < (poly[j].x - poly[i].x) * (qy - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
				inside = !inside;
		return inside;
	}

	/// <summary>
	/// Whether q lies less than width (in cells) from an edge of the tile that carries a joint. Two
	/// tiles share each edge, so a laid tile draws the joint only on its edges facing left or down
	/// (the tile on the other side faces right or up) and the joint is lineWidth wide once; an inlaid
	/// tile draws it on every edge, since what it covers has none there.
	/// </summary>
	private static bool NearJoint(Piece p, float qx, float qy, float width)
	{
		for (int i = 0; i < p.poly.Length; i++)
		{
			Vector2 a = p.poly[i], b = p.poly[(i + 1) % p.poly.Length];
			float dx = b.x - a.x, dy = b.y - a.y;
			if (!p.inlay && !(dy < -1e-4f || (Math.Abs(dy) <= 1e-4f && dx > 0)))
				continue;
			float t = Math.Max(0, Math.Min(1, ((qx - a.x) * dx + (qy - a.y) * dy) / (dx * dx + dy * dy)));
			float ex = a.x + t * dx - qx, ey = a.y + t * dy - qy;
			if (ex * ex + ey * ey < width * width)
				return true;
		}
		return false;
	}

	#region pattern methods (FloorTileMng.CreareTileTex)

	public static Texture ZhiPu(Texture2D t0, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(ZhiPu), obj, ref noBorderImage, lineWidth, t0);
	public static Texture SanLiuJiuPu(Texture2D t0, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(SanLiuJiuPu), obj, ref noBorderImage, lineWidth, t0);
	public static Texture XuanFengPu(Texture2D t0, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(XuanFengPu), obj, ref noBorderImage, lineWidth, t0);
	public static Texture GongZiPu(Texture2D t0, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(GongZiPu), obj, ref noBorderImage, lineWidth, t0);
	public static Texture LiuBianPu(Texture2D t0, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(LiuBianPu), obj, ref noBorderImage, lineWidth, t0);

	public static Texture JiaoCuoPu(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(JiaoCuoPu), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture SanJiaoPu(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(SanJiaoPu), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture SanJiaoPu_2(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(SanJiaoPu_2), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture JianGePu(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(JianGePu), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture FengChePu(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(FengChePu), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture DaZhuanQianXiaoZhuan(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(DaZhuanQianXiaoZhuan), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture CuoWeiPu(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(CuoWeiPu), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture BianZhiPu(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(BianZhiPu), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture DaZhuanQianXiaoZhuan_304(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(DaZhuanQianXiaoZhuan_304), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture XingGuangCuiCan(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(XingGuangCuiCan), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture FengChePu_2(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(FengChePu_2), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture PingXingCuoWei21(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(PingXingCuoWei21), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture JingZiPu21(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(JingZiPu21), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture JinJinXiangYi(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(JinJinXiangYi), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture PingXingPu1(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(PingXingPu1), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture TiZiPu3(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(TiZiPu3), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture JiaoCuoPu282(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(JiaoCuoPu282), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture FengChePu3(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(FengChePu3), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture FengChePu4(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(FengChePu4), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture FengChePu7(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(FengChePu7), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture MoFangPu211(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(MoFangPu211), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture MoFangPu241(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(MoFangPu241), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture MoFangPu246(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(MoFangPu246), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture MoFangPu253(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(MoFangPu253), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture ShuangPinGongZi1(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(ShuangPinGongZi1), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture ShuangPinGongZi2(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(ShuangPinGongZi2), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture HengShuPin1(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(HengShuPin1), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture JiaoCuoPu211(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(JiaoCuoPu211), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture JiaoCuoPu222(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(JiaoCuoPu222), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture JiaoCuoPu242(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(JiaoCuoPu242), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture JiaoCuoPu281(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(JiaoCuoPu281), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture HengShuPu32(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(HengShuPu32), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture HengShuPu43(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(HengShuPu43), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture SanJiaoXingPuFa3(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(SanJiaoXingPuFa3), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture TiZiPuShuang(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(TiZiPuShuang), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture PingXingPu223(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(PingXingPu223), obj, ref noBorderImage, lineWidth, t0, t1);
	public static Texture PingXingPu221(Texture2D t0, Texture2D t1, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(PingXingPu221), obj, ref noBorderImage, lineWidth, t0, t1);

	public static Texture DaZhuanQianXiaoZhuan_201(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(DaZhuanQianXiaoZhuan_201), obj, ref noBorderImage, lineWidth, t0, t1, t2);
	public static Texture DaZhuanQianXiaoZhuan_202(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(DaZhuanQianXiaoZhuan_202), obj, ref noBorderImage, lineWidth, t0, t1, t2);
	public static Texture DaZhuanQianXiaoZhuan_301(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(DaZhuanQianXiaoZhuan_301), obj, ref noBorderImage, lineWidth, t0, t1, t2);
	public static Texture DaZhuanQianXiaoZhuan_302(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(DaZhuanQianXiaoZhuan_302), obj, ref noBorderImage, lineWidth, t0, t1, t2);
	public static Texture DaZhuanQianXiaoZhuan_303(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(DaZhuanQianXiaoZhuan_303), obj, ref noBorderImage, lineWidth, t0, t1, t2);
	public static Texture LiTiPu(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(LiTiPu), obj, ref noBorderImage, lineWidth, t0, t1, t2);
	public static Texture SanWeiYiTi(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(SanWeiYiTi), obj, ref noBorderImage, lineWidth, t0, t1, t2);
	public static Texture JiaoCuoPu3222(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(JiaoCuoPu3222), obj, ref noBorderImage, lineWidth, t0, t1, t2);
	public static Texture YuGuPin(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(YuGuPin), obj, ref noBorderImage, lineWidth, t0, t1, t2);
	public static Texture MoFangPu3184(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(MoFangPu3184), obj, ref noBorderImage, lineWidth, t0, t1, t2);
	public static Texture MoFangPu38122(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(MoFangPu38122), obj, ref noBorderImage, lineWidth, t0, t1, t2);
	public static Texture MoFangPu3984(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(MoFangPu3984), obj, ref noBorderImage, lineWidth, t0, t1, t2);
	public static Texture TiZiPu2(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(TiZiPu2), obj, ref noBorderImage, lineWidth, t0, t1, t2);
	public static Texture TiZiPu4(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(TiZiPu4), obj, ref noBorderImage, lineWidth, t0, t1, t2);
	public static Texture TiZiPu5(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(TiZiPu5), obj, ref noBorderImage, lineWidth, t0, t1, t2);
	public static Texture TiZiPu7(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(TiZiPu7), obj, ref noBorderImage, lineWidth, t0, t1, t2);
	public static Texture JingZiPu31(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(JingZiPu31), obj, ref noBorderImage, lineWidth, t0, t1, t2);
	public static Texture SanWeiYiTi2(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(SanWeiYiTi2), obj, ref noBorderImage, lineWidth, t0, t1, t2);
	public static Texture FengCheQianXiaoZhuan3448(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(FengCheQianXiaoZhuan3448), obj, ref noBorderImage, lineWidth, t0, t1, t2);
	public static Texture PingXingPu3511(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(PingXingPu3511), obj, ref noBorderImage, lineWidth, t0, t1, t2);
	public static Texture DaZhuanQianXiaoSanJiaoZhuan(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(DaZhuanQianXiaoSanJiaoZhuan), obj, ref noBorderImage, lineWidth, t0, t1, t2);
	public static Texture XingGuangCuiCan2(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(XingGuangCuiCan2), obj, ref noBorderImage, lineWidth, t0, t1, t2);
	public static Texture MoFangJuXing2(Texture2D t0, Texture2D t1, Texture2D t2, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(MoFangJuXing2), obj, ref noBorderImage, lineWidth, t0, t1, t2);

	public static Texture PingXingPu41111(Texture2D t0, Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(PingXingPu41111), obj, ref noBorderImage, lineWidth, t0, t1, t2, t3);
	public static Texture FengChePu8(Texture2D t0, Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(FengChePu8), obj, ref noBorderImage, lineWidth, t0, t1, t2, t3);
	public static Texture TiZiPu8(Texture2D t0, Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(TiZiPu8), obj, ref noBorderImage, lineWidth, t0, t1, t2, t3);
	public static Texture HengShuPu25(Texture2D t0, Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(HengShuPu25), obj, ref noBorderImage, lineWidth, t0, t1, t2, t3);
	public static Texture MoFangJuXing1(Texture2D t0, Texture2D t1, Texture2D t2, Texture2D t3, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(MoFangJuXing1), obj, ref noBorderImage, lineWidth, t0, t1, t2, t3);

	public static Texture FengChePu31(Texture2D t0, Texture2D t1, Texture2D t2, Texture2D t3, Texture2D t4, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(FengChePu31), obj, ref noBorderImage, lineWidth, t0, t1, t2, t3, t4);
	public static Texture FengChePu32(Texture2D t0, Texture2D t1, Texture2D t2, Texture2D t3, Texture2D t4, Texture2D t5, Texture2D t6, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(FengChePu32), obj, ref noBorderImage, lineWidth, t0, t1, t2, t3, t4, t5, t6);
	public static Texture PingXing71(Texture2D t0, Texture2D t1, Texture2D t2, Texture2D t3, Texture2D t4, Texture2D t5, Texture2D t6, GameObject obj, ref Texture2D noBorderImage, int lineWidth) => Lay(nameof(PingXing71), obj, ref noBorderImage, lineWidth, t0, t1, t2, t3, t4, t5, t6);

	#endregion
}
