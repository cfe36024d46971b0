#!/usr/bin/env python3
"""Stand-in for an iPod: this folder is laid out as an iPod's disk. Writes its iTunesDB and
few-byte music files, with unusual header lengths on purpose."""
import os, struct

HERE = os.path.dirname(os.path.abspath(__file__))
# id, title, artist, album, rating byte, play count, location, whether its file exists
TRACKS = [
    (101, "Morning", "The Testers", "First Light", 80, 3, ":iPod_Control:Music:F00:ABCD.mp3", True),
    (102, "Morning", "The Testers", "First Light", 20, 0, ":iPod_Control:Music:F01:EFGH.mp3", True),
    (103, "Yes/No", "Solo", "Singles", 100, 7, ":iPod_Control:Music:F02:IJKL.m4a", True),
    (104, "Lost Song", "Solo", "Singles", 0, 1, ":iPod_Control:Music:F03:MNOP.mp3", False),
]
# name, master byte, smart, track ids in order
PLAYLISTS = [
    ("Test iPod", 1, False, [101, 102, 103, 104]),
    ("Road Trip", 0, False, [103, 101, 104]),
    ("Top Rated", 0, True, [103, 101]),
]


def chunk(tag, header, fields, children=b"", third=None):
    """third: +0x08, the child count of a list; else the total length."""
    head = bytearray(header)
    head[0:4] = tag.encode()
    head[4:8] = struct.pack("<I", header)
    head[8:12] = struct.pack("<I", header + len(children) if third is None else third)
    for offset, value in fields.items():
        head[offset:offset + len(value)] = value
    return bytes(head) + children


def u32(n):
    return struct.pack("<I", n)


def mhod(kind, text=None, utf8=False):
    if text is None:
        return chunk("mhod", 0x18, {0x0C: u32(kind)}, bytes(16))
    data = text.encode("utf-8" if utf8 else "utf-16-le")
    return chunk("mhod", 0x18, {0x0C: u32(kind)}, u32(2 if utf8 else 1) + u32(len(data)) + bytes(8) + data)


def mhit(tid, title, artist, album, rating, plays, location, utf8):
    mhods = [mhod(1, title, utf8), mhod(2, location), mhod(6, "MPEG audio file"), mhod(3, album, utf8), mhod(4, artist, utf8)]
    return chunk("mhit", 0x148, {0x0C: u32(len(mhods)), 0x10: u32(tid), 0x1F: bytes([rating]), 0x50: u32(plays)}, b"".join(mhods))


def mhyp(name, master, smart, ids):
    mhods = [mhod(1, name), mhod(52)] + ([mhod(50), mhod(51)] if smart else [])
    mhips = [chunk("mhip", 0x4C, {0x0C: u32(1), 0x18: u32(i)}, mhod(100)) for i in ids]
    return chunk("mhyp", 0x6C, {0x0C: u32(len(mhods)), 0x10: u32(len(mhips)), 0x14: bytes([master])}, b"".join(mhods + mhips))


def mhsd(kind, tag, items):
    return chunk("mhsd", 0x60, {0x0C: u32(kind)}, chunk(tag, 0x5C, {}, b"".join(items), len(items)))


tracks = [mhit(*t[:7], utf8=t[0] == 103) for t in TRACKS]
playlists = [mhyp(*p) for p in PLAYLISTS]
# Type 3 repeats the playlists (as podcasts); a reader must skip it.
lists = [mhsd(1, "mhlt", tracks), mhsd(2, "mhlp", playlists), mhsd(3, "mhlp", playlists[:1])]
db = chunk("mhbd", 0xBC, {0x14: u32(len(lists))}, b"".join(lists))
os.makedirs(os.path.join(HERE, "iPod_Control", "iTunes"), exist_ok=True)
with open(os.path.join(HERE, "iPod_Control", "iTunes", "iTunesDB"), "wb") as f:
    f.write(db)
for tid, title, *_, location, exists in TRACKS:
    path = os.path.join(HERE, *location.strip(":").split(":"))
    if exists:
        os.makedirs(os.path.dirname(path), exist_ok=True)
        with open(path, "w") as f:
            f.write("audio %d\n" % tid)
