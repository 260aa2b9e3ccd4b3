/* Stand-in for the native CAD library RealDWG_SD.dll that the converter (RealDWGConverter) calls.
 * The real library wraps a CAD system that is not rebuilt here. This plain replacement reads the
 * open DXF format's basic entities (layers, lines, polylines, arcs, circles, text) and writes the
 * binary geometry file that IXRARIX.CADImportExport's RealDWGImport reads; Export reads the intermediate file that
 * IXRARIX.CADImportExport's RealDWGExport writes and writes it out as DXF. It reads no DWG: a DWG input gets an error
 * code. Return codes as the converter reports them: 0 done, 33 input cannot be opened (the
 * converter retries on a copy), 123 not a .dxf/.dwg file, 1 anything else that failed. Like the
 * Windows library, it takes '\' in a path as a folder separator. */
#define _GNU_SOURCE
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

enum { RD_OK = 0, RD_FAIL = 1, RD_LOCKED = 33, RD_BADTYPE = 123 };
#define DEG (M_PI / 180.0)

/* ---- binary records (little-endian, as the .NET BinaryReader/BinaryWriter use) ---- */
static void w_i(FILE *o, int v) { fwrite(&v, 4, 1, o); }
static void w_d(FILE *o, double v) { fwrite(&v, 8, 1, o); }
static void w_3(FILE *o, double x, double y, double z) { w_d(o, x); w_d(o, y); w_d(o, z); }
static void w_s(FILE *o, const char *s) { int n = (int)strlen(s); w_i(o, n); fwrite(s, 1, n, o); }

/* ---- Import: DXF to geometry file ---- */
typedef struct { char name[256]; int color, flags, rgb; } layer_t;
typedef struct {
	char type[32], layer[256], ltype[64];
	int color, rgb, handle, lweight, invisible, flags, hj, vj, attach, has50;
	double x[2], y[2], z[2], r, a0, a1, h, rot, wf, oblique, width, elev, nz;
	char *text;
	double *v; int nv, cap; /* polyline vertices, 3 doubles each */
} ent_t;
typedef struct { FILE *f; int n; } list_t; /* records of one kind and their count */

static layer_t *layers; static int nlayers;
static int find_layer(const char *name) {
	for (int i = 0; i < nlayers; i++) if (!strcmp(layers[i].name, name)) return i;
	layers = realloc(layers, (nlayers + 1) * sizeof *layers);
	snprintf(layers[nlayers].name, sizeof layers[0].name, "%s", name);
	layers[nlayers].color = 7; layers[nlayers].flags = 0; layers[nlayers].rgb = -1;
	return nlayers++;
}

static void reset(ent_t *e, const char *type) {
	free(e->text); free(e->v);
	memset(e, 0, sizeof *e);
	snprintf(e->type, sizeof e->type, "%s", type);
	strcpy(e->layer, "0"); strcpy(e->ltype, "ByLayer");
	e->color = 256; e->rgb = -1; e->lweight = -1; e->wf = 1; e->nz = 1; e->attach = 1;
}
static void add_vertex(ent_t *e, double x, double y, double z) {
	if (e->nv == e->cap) { e->cap = e->cap ? e->cap * 2 : 8; e->v = realloc(e->v, e->cap * 3 * sizeof(double)); }
	e->v[e->nv * 3] = x; e->v[e->nv * 3 + 1] = y; e->v[e->nv * 3 + 2] = z; e->nv++;
}
static void add_text(ent_t *e, const char *s) {
	size_t n = e->text ? strlen(e->text) : 0;
	e->text = realloc(e->text, n + strlen(s) + 1);
	strcpy(e->text + n, s);
}

/* Colour record: a true colour (blue, green, red, alpha bytes), by layer (256), by block (0) or an
 * ACI index. */
static void w_color(FILE *o, int aci, int rgb) {
	if (rgb >= 0) { unsigned char c[4] = { rgb & 255, (rgb >> 8) & 255, (rgb >> 16) & 255, 255 }; w_i(o, 2); fwrite(c, 1, 4, o); }
	else if (aci == 256) { w_i(o, 0); w_i(o, 256); }
	else if (aci == 0) { w_i(o, 1); w_i(o, 0); }
	else { w_i(o, 3); w_i(o, abs(aci)); }
}
static void w_head(FILE *o, const ent_t *e) {
	w_color(o, e->color, e->rgb);
	w_s(o, ""); w_s(o, e->layer); w_i(o, e->handle); w_s(o, e->ltype); w_i(o, e->lweight); w_i(o, !e->invisible);
	find_layer(e->layer);
}
static void w_text(list_t *l, const ent_t *e, const char *s, double x, double y, double ax, double ay, int justify, int mtext) {
	FILE *o = l->f; l->n++;
	w_head(o, e);
	w_3(o, ax, ay, e->z[0]);
	w_d(o, e->h); w_i(o, e->hj); w_i(o, e->hj == 0 && e->vj == 0); w_i(o, (e->flags & 2) != 0); w_i(o, (e->flags & 4) != 0);
	w_i(o, justify); w_3(o, 0, 0, e->nz); w_d(o, e->oblique * DEG); w_3(o, x, y, e->z[0]); w_d(o, e->rot);
	w_s(o, s); w_i(o, e->vj); w_d(o, e->wf);
	if (mtext) w_d(o, e->width);
}

/* Writes the finished entity into its list; POLYLINE collects VERTEX entities until SEQEND. */
static void flush(ent_t *e, ent_t *poly, list_t *arcs, list_t *circles, list_t *plines, list_t *texts, list_t *mtexts, int explode) {
	const char *t = e->type;
	if (!strcmp(t, "LINE")) { add_vertex(e, e->x[0], e->y[0], e->z[0]); add_vertex(e, e->x[1], e->y[1], e->z[1]); e->flags = 0; t = "LWPOLYLINE"; }
	if (!strcmp(t, "VERTEX") && poly->type[0]) { add_vertex(poly, e->x[0], e->y[0], e->z[0]); return; }
	if (!strcmp(t, "POLYLINE")) { ent_t tmp = *poly; *poly = *e; *e = tmp; return; }
	if (!strcmp(t, "SEQEND") && poly->type[0]) { ent_t tmp = *poly; *poly = *e; *e = tmp; poly->type[0] = 0; t = "LWPOLYLINE"; }
	if (!strcmp(t, "LWPOLYLINE") && e->nv > 0) {
		FILE *o = plines->f; plines->n++;
		w_head(o, e); w_i(o, e->flags & 1); w_3(o, 0, 0, e->nz); w_i(o, 0); w_d(o, 0);
		w_i(o, e->nv);
		for (int i = 0; i < e->nv; i++) w_3(o, e->v[i * 3], e->v[i * 3 + 1], e->v[i * 3 + 2] + e->elev);
	} else if (!strcmp(t, "ARC")) {
		FILE *o = arcs->f; arcs->n++;
		w_head(o, e); w_3(o, e->x[0], e->y[0], e->z[0]); w_d(o, e->a1 * DEG); w_3(o, 0, 0, e->nz);
		w_d(o, e->r); w_d(o, e->a0 * DEG); w_d(o, 0);
	} else if (!strcmp(t, "CIRCLE")) {
		FILE *o = circles->f; circles->n++;
		w_head(o, e); w_3(o, e->x[0], e->y[0], e->z[0]); w_3(o, 0, 0, e->nz); w_d(o, e->r); w_d(o, 0);
	} else if (!strcmp(t, "TEXT") && e->text) {
		int v = e->vj == 3 ? 6 : e->vj == 2 ? 9 : e->vj == 1 ? 12 : 0; /* top, middle, bottom rows */
		e->rot *= DEG;
		w_text(texts, e, e->text, e->x[0], e->y[0], e->x[1], e->y[1], v && e->hj < 3 ? v + e->hj : e->hj, 0);
	} else if (!strcmp(t, "MTEXT") && e->text) {
		if (!e->has50 && (e->x[1] != 0 || e->y[1] != 0)) e->rot = atan2(e->y[1], e->x[1]);
		if (!explode) { w_text(mtexts, e, e->text, e->x[0], e->y[0], e->x[0], e->y[0], e->attach, 1); return; }
		/* Exploded: one text per paragraph, each a line lower, anchored like the block. */
		double step = e->h * 5.0 / 3.0, x = e->x[0], y = e->y[0];
		for (char *line = e->text, *end; line; line = end) {
			end = strstr(line, "\\P");
			if (end) { *end = 0; end += 2; }
			w_text(texts, e, line, x, y, x, y, e->attach + 5, 0);
			x += step * sin(e->rot); y -= step * cos(e->rot);
		}
	}
}

static char *trim(char *s) {
	while (*s == ' ' || *s == '\t') s++;
	for (char *p = s + strlen(s); p > s && (p[-1] == '\n' || p[-1] == '\r' || p[-1] == ' '); ) *--p = 0;
	return s;
}

static int import_dxf(FILE *in, const char *inputFile, FILE *out, int explode) {
	char cbuf[64], vbuf[4096], section[32] = "", var[64] = "";
	int lunits = 2, insunits = 0;
	list_t arcs = {0}, circles = {0}, plines = {0}, texts = {0}, mtexts = {0};
	list_t *all[] = { &arcs, &circles, &plines, &texts, &mtexts };
	char *buf[5]; size_t len[5];
	for (int i = 0; i < 5; i++) all[i]->f = open_memstream(&buf[i], &len[i]);
	ent_t e = {0}, poly = {0};
	reset(&e, ""); reset(&poly, ""); poly.type[0] = 0;
	nlayers = 0;
	find_layer("0");

	while (fgets(cbuf, sizeof cbuf, in) && fgets(vbuf, sizeof vbuf, in)) {
		int code = atoi(cbuf);
		char *v = trim(vbuf);
		double d = atof(v);
		if (code == 0) {
			if (!strcmp(section, "ENTITIES")) flush(&e, &poly, &arcs, &circles, &plines, &texts, &mtexts, explode);
			else if (!strcmp(section, "TABLES") && !strcmp(e.type, "LAYER") && e.text) {
				int i = find_layer(e.text); layers[i].color = e.color == 256 ? 7 : e.color; layers[i].flags = e.flags; layers[i].rgb = e.rgb;
			}
			if (!strcmp(v, "ENDSEC")) section[0] = 0;
			reset(&e, v);
			continue;
		}
		if (!strcmp(e.type, "SECTION") && code == 2) { snprintf(section, sizeof section, "%s", v); continue; }
		if (!strcmp(section, "HEADER")) {
			if (code == 9) snprintf(var, sizeof var, "%s", v);
			else if (code == 70 && !strcmp(var, "$LUNITS")) lunits = atoi(v);
			else if (code == 70 && !strcmp(var, "$INSUNITS")) insunits = atoi(v);
			continue;
		}
		switch (code) {
		case 1: case 3: add_text(&e, v); break;
		case 2: if (!strcmp(e.type, "LAYER")) add_text(&e, v); break;
		case 5: e.handle = (int)strtol(v, NULL, 16); break;
		case 6: snprintf(e.ltype, sizeof e.ltype, "%s", v); break;
		case 8: snprintf(e.layer, sizeof e.layer, "%s", v); break;
		case 10: if (!strcmp(e.type, "LWPOLYLINE")) add_vertex(&e, d, 0, 0); else e.x[0] = d; break;
		case 20: if (!strcmp(e.type, "LWPOLYLINE") && e.nv) e.v[e.nv * 3 - 2] = d; else e.y[0] = d; break;
		case 30: e.z[0] = d; break;
		case 11: e.x[1] = d; break;
		case 21: e.y[1] = d; break;
		case 31: e.z[1] = d; break;
		case 38: e.elev = d; break;
		case 40: if (!strcmp(e.type, "TEXT") || !strcmp(e.type, "MTEXT")) e.h = d; else e.r = d; break;
		case 41: if (!strcmp(e.type, "MTEXT")) e.width = d; else e.wf = d; break;
		case 50: if (!strcmp(e.type, "ARC")) e.a0 = d; else { e.rot = d; e.has50 = 1; } break;
		case 51: if (!strcmp(e.type, "ARC")) e.a1 = d; else e.oblique = d; break;
		case 60: e.invisible = atoi(v); break;
		case 62: e.color = atoi(v); break;
		case 70: e.flags = atoi(v); break;
		case 71: if (!strcmp(e.type, "MTEXT")) e.attach = atoi(v); else e.flags |= atoi(v); break;
		case 72: e.hj = atoi(v); break;
		case 73: e.vj = atoi(v); break;
		case 230: e.nz = d; break;
		case 370: e.lweight = atoi(v); break;
		case 420: e.rgb = atoi(v) & 0xFFFFFF; break;
		}
	}
	for (int i = 0; i < 5; i++) fclose(all[i]->f);

	w_s(out, inputFile);
	w_i(out, lunits); w_i(out, insunits);
	w_i(out, nlayers + arcs.n + circles.n + plines.n + texts.n + mtexts.n);
	w_i(out, nlayers);
	for (int i = 0; i < nlayers; i++) {
		w_s(out, layers[i].name); w_i(out, i + 1); w_color(out, layers[i].color == 0 ? 7 : layers[i].color, layers[i].rgb);
		w_i(out, !(layers[i].flags & 4)); w_i(out, layers[i].color >= 0 && !(layers[i].flags & 1));
	}
	int faces = 0;
	for (int i = 0; i < 5; i++) {
		w_i(out, all[i]->n); fwrite(buf[i], 1, len[i], out); free(buf[i]);
		if (i == 1) w_i(out, faces); /* faces come between circles and polylines */
	}
	reset(&e, ""); reset(&poly, "");
	free(layers); layers = NULL;
	return ferror(out) ? RD_FAIL : RD_OK;
}

/* A path as this system opens it, '\' read as a folder separator; slot 0 for the input, 1 for the output. */
static const char *native_path(const char *path, int slot) {
	static char buf[2][4096];
	snprintf(buf[slot], sizeof buf[slot], "%s", path);
	for (char *c = buf[slot]; *c; c++) if (*c == '\\') *c = '/';
	return buf[slot];
}

static const char *ext(const char *path) { const char *d = strrchr(path, '.'); return d ? d : ""; }

int Import(const char *inputFile, const char *outputFile, int explodeFlag) {
	if (strcasecmp(ext(inputFile), ".dxf") && strcasecmp(ext(inputFile), ".dwg")) return RD_BADTYPE;
	FILE *in = fopen(native_path(inputFile, 0), "rb");
	if (!in) return RD_LOCKED;
	char sig[6] = "";
	size_t got = fread(sig, 1, sizeof sig, in);
	if (got >= 4 && !memcmp(sig, "AC10", 4)) { fclose(in); return RD_FAIL; } /* a DWG: not read here */
	rewind(in);
	FILE *out = fopen(native_path(outputFile, 1), "wb");
	if (!out) { fclose(in); return RD_FAIL; }
	int rc = import_dxf(in, inputFile, out, explodeFlag);
	fclose(in);
	if (fclose(out) || rc) { remove(native_path(outputFile, 1)); return RD_FAIL; }
	return RD_OK;
}

/* ---- Export: intermediate file to DXF ---- */
static FILE *src; static int bad;
static int r_i(void) { int v = 0; if (fread(&v, 4, 1, src) != 1) bad = 1; return v; }
static double r_d(void) { double v = 0; if (fread(&v, 8, 1, src) != 1) bad = 1; return v; }
static char *r_s(void) {
	int n = r_i();
	if (bad || n < 0 || n > (1 << 24)) { bad = 1; return calloc(1, 1); }
	char *s = calloc(n + 1, 1);
	if (fread(s, 1, n, src) != (size_t)n) bad = 1;
	return s;
}
static void r_3(double *p) { p[0] = r_d(); p[1] = r_d(); p[2] = r_d(); }

typedef struct { int id; char *name; } block_t;
static block_t *blocks; static int nblocks;
static const char *block_name(int id) {
	for (int i = 0; i < nblocks; i++) if (blocks[i].id == id) return blocks[i].name;
	return "0";
}

static void p_s(FILE *o, int code, const char *s) { fprintf(o, "%d\n%s\n", code, s); }
static void p_d(FILE *o, int code, double v) { fprintf(o, "%d\n%.12g\n", code, v); }
static void p_i(FILE *o, int code, int v) { fprintf(o, "%d\n%d\n", code, v); }
static void p_pt(FILE *o, int code, const double *p) { p_d(o, code, p[0]); p_d(o, code + 10, p[1]); p_d(o, code + 20, p[2]); }

/* Colour then properties; writes the entity's opening pairs. */
static void p_color(FILE *o, int mode, int v) {
	if (mode == 2) { p_i(o, 62, 7); p_i(o, 420, v & 0xFFFFFF); }
	else if (mode != 0) p_i(o, 62, mode == 1 ? 0 : v);
}
static void p_head(FILE *o, const char *type) {
	int mode = r_i(), color = r_i();
	free(r_s());
	char *layer = r_s();
	r_i(); free(r_s()); r_i();
	int visible = r_i();
	p_s(o, 0, type); p_s(o, 8, *layer ? layer : "0");
	p_color(o, mode, color);
	if (!visible) p_i(o, 60, 1);
	free(layer);
}

static void text_record(FILE *o, int mtext, int attdef) {
	double align[3], normal[3], pos[3];
	p_head(o, attdef ? "ATTDEF" : mtext ? "MTEXT" : "TEXT");
	r_3(align);
	double h = r_d(); r_i(); r_i(); r_i(); r_i();
	int justify = r_i();
	r_3(normal); r_d(); r_3(pos);
	double rot = r_d();
	char *s = r_s();
	r_i(); r_d(); free(r_s());
	double width = mtext ? r_d() : 0;
	p_pt(o, 10, pos); p_d(o, 40, h);
	if (mtext) {
		p_d(o, 41, width); p_i(o, 71, justify ? justify : 1); p_d(o, 50, rot);
		size_t n = strlen(s), i = 0;
		for (; n - i > 250; i += 250) fprintf(o, "3\n%.250s\n", s + i);
		p_s(o, 1, s + i);
	} else {
		p_s(o, 1, s); p_d(o, 50, rot / DEG);
		if (justify) { /* 6..14: top, middle, bottom rows of left, center, right */
			int hj = justify >= 6 ? (justify - 6) % 3 : justify, vj = justify >= 6 ? 3 - (justify - 6) / 3 : 0;
			p_i(o, 72, hj); p_pt(o, 11, pos); if (vj) p_i(o, 73, vj);
		}
	}
	free(s);
}

/* One run of sections as RealDWGExport writes them, for the drawing or for a block. */
static void entities(FILE *o, int in_block) {
	double p[3], n[3];
	for (int i = r_i(); i > 0 && !bad; i--) { /* arcs */
		p_head(o, "ARC"); r_3(p); double a1 = r_d(); r_3(n); double r = r_d(), a0 = r_d(); r_d();
		p_pt(o, 10, p); p_d(o, 40, r); p_d(o, 50, a0 / DEG); p_d(o, 51, a1 / DEG);
	}
	for (int i = r_i(); i > 0 && !bad; i--) { /* splines: one cubic segment of four points each */
		p_head(o, "SPLINE"); p_i(o, 70, 8); p_i(o, 71, 3); p_i(o, 72, 8); p_i(o, 73, 4);
		for (int k = 0; k < 8; k++) p_d(o, 40, k < 4 ? 0 : 1);
		for (int k = 0; k < 4; k++) { r_3(p); p_pt(o, 10, p); }
	}
	for (int i = r_i(); i > 0 && !bad; i--) { /* circles */
		p_head(o, "CIRCLE"); r_3(p); r_3(n); double r = r_d(); r_d();
		p_pt(o, 10, p); p_d(o, 40, r);
	}
	if (r_i() != 0) bad = 1; /* faces: RealDWGExport writes none */
	for (int i = r_i(); i > 0 && !bad; i--) { /* polylines */
		p_head(o, "POLYLINE");
		int closed = r_i(); r_3(n); r_i(); r_d();
		double origin[3] = {0, 0, 0};
		p_i(o, 66, 1); p_pt(o, 10, origin); p_i(o, 70, closed ? 9 : 8);
		for (int k = r_i(); k > 0 && !bad; k--) { r_3(p); p_s(o, 0, "VERTEX"); p_s(o, 8, "0"); p_pt(o, 10, p); p_i(o, 70, 32); }
		p_s(o, 0, "SEQEND");
	}
	for (int i = r_i(); i > 0 && !bad; i--) text_record(o, 0, 0);
	for (int i = r_i(); i > 0 && !bad; i--) text_record(o, 1, 0);
	for (int i = r_i(); i > 0 && !bad; i--) { /* raster images: their files are copied beside the DXF, not referenced */
		free(r_s()); free(r_s()); free(r_s());
		for (int k = 0; k < 11; k++) r_d();
		for (int k = 0; k < 5; k++) r_i();
	}
	if (!in_block) return;
	for (int i = r_i(); i > 0 && !bad; i--) /* wipeouts: outlines only */
		for (int k = r_i(); k > 0 && !bad; k--) r_3(p);
	for (int i = r_i(); i > 0 && !bad; i--) { /* attribute definitions */
		text_record(o, 0, 1);
		char *tag = r_s(); free(r_s());
		int invisible = r_i(); r_i(); r_i(); r_i();
		p_s(o, 2, *tag ? tag : "TAG"); p_s(o, 3, ""); p_i(o, 70, invisible ? 1 : 0);
		free(tag);
	}
}

static void inserts(FILE *o, const char *name) {
	double p[3], s[3], n[3];
	for (int i = r_i(); i > 0 && !bad; i--) {
		r_3(p); double rot = r_d(); r_3(s); r_3(n); r_i(); r_i();
		char *layer = r_s();
		int nattr = r_i();
		p_s(o, 0, "INSERT"); p_s(o, 8, *layer ? layer : "0"); p_s(o, 2, name);
		if (nattr > 0) p_i(o, 66, 1);
		p_pt(o, 10, p); p_d(o, 41, s[0]); p_d(o, 42, s[1]); p_d(o, 43, s[2]); p_d(o, 50, rot / DEG);
		for (int k = 0; k < nattr && !bad; k++) {
			char *value = r_s(), *tag = r_s();
			int invisible = r_i();
			p_s(o, 0, "ATTRIB"); p_s(o, 8, *layer ? layer : "0"); p_pt(o, 10, p); p_d(o, 40, 1);
			p_s(o, 1, value); p_s(o, 2, *tag ? tag : "TAG"); p_i(o, 70, invisible ? 1 : 0);
			free(value); free(tag);
		}
		if (nattr > 0) p_s(o, 0, "SEQEND");
		int clip = r_i(); /* clipping outline, then its flag when there is one */
		for (int k = clip; k > 0 && !bad; k--) r_3(n);
		if (clip > 0) r_i();
		free(layer);
	}
}

/* Reads the whole intermediate file, writing layers, blocks and entities to their streams. */
static void export_pass(FILE *tables, FILE *blks, FILE *ents, int *units) {
	free(r_s());
	*units = r_i(); r_i(); r_i(); r_i(); r_d(); r_d(); r_d(); r_d(); r_i();
	for (int i = r_i(); i > 0 && !bad; i--) {
		char *name = r_s(); r_i();
		int mode = r_i(), color = r_i(), on = r_i(), unlocked = r_i();
		p_s(tables, 0, "LAYER"); p_s(tables, 2, name); p_i(tables, 70, (on ? 0 : 1) | (unlocked ? 0 : 4));
		p_color(tables, mode, color); p_s(tables, 6, "CONTINUOUS");
		free(name);
	}
	entities(ents, 0);
	for (int i = r_i(); i > 0 && !bad; i--) {
		char *name = r_s();
		int id = r_i();
		if (blks) { /* second pass: names of all blocks are known */
			p_s(blks, 0, "BLOCK"); p_s(blks, 8, "0"); p_s(blks, 2, name); p_i(blks, 70, 0);
			double origin[3] = {0, 0, 0}; p_pt(blks, 10, origin); p_s(blks, 3, name);
		} else {
			blocks = realloc(blocks, (nblocks + 1) * sizeof *blocks);
			blocks[nblocks].id = id; blocks[nblocks++].name = strdup(name);
		}
		FILE *body = blks ? blks : ents;
		entities(body, 1);
		for (int k = r_i(); k > 0 && !bad; k--) inserts(body, block_name(r_i()));
		if (blks) p_s(blks, 0, "ENDBLK");
		inserts(ents, name);
		free(name);
	}
}

int Export(const char *inputFile, const char *outputFile) {
	src = fopen(native_path(inputFile, 0), "rb");
	if (!src) return RD_LOCKED;
	char *tb, *bb, *eb; size_t tl, bl, el;
	int units = 0;
	bad = 0; nblocks = 0;
	FILE *sink = fopen("/dev/null", "w");
	export_pass(sink, NULL, sink, &units); /* first pass learns the block names */
	fclose(sink);
	rewind(src);
	FILE *t = open_memstream(&tb, &tl), *b = open_memstream(&bb, &bl), *e = open_memstream(&eb, &el);
	if (!bad) export_pass(t, b, e, &units);
	fclose(t); fclose(b); fclose(e); fclose(src);
	for (int i = 0; i < nblocks; i++) free(blocks[i].name);
	free(blocks); blocks = NULL;
	FILE *out = bad ? NULL : fopen(native_path(outputFile, 1), "wb");
	if (out) {
		fprintf(out, "0\nSECTION\n2\nHEADER\n9\n$INSUNITS\n70\n%d\n0\nENDSEC\n", units);
		fprintf(out, "0\nSECTION\n2\nTABLES\n0\nTABLE\n2\nLAYER\n%.*s0\nENDTAB\n0\nENDSEC\n", (int)tl, tb);
		fprintf(out, "0\nSECTION\n2\nBLOCKS\n%.*s0\nENDSEC\n", (int)bl, bb);
		fprintf(out, "0\nSECTION\n2\nENTITIES\n%.*s0\nENDSEC\n0\nEOF\n", (int)el, eb);
	}
	free(tb); free(bb); free(eb);
	if (!out) return RD_FAIL;
	return fclose(out) ? RD_FAIL : RD_OK;
}
