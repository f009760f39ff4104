#!/usr/bin/env bash
# Stand-in for a running media player (Winamp, MediaMonkey, Windows Media Player, iTunes): these
# are host programs that cannot run here. It writes the song where that player's plug-in writes
# it, in %USERPROFILE%\AppData\Local\Lyrpack\ and in the tag format its watcher reads (for iTunes
# the file the iTunesLib stand-in reads), and keeps a process of the player's name running: a copy
# of sleep, since Mono finds a process by its executable's file name.
#   player.sh PLAYER ARTIST TITLE [ALBUM]   plays a song (PLAYER: winamp, MediaMonkey, wmplayer, iTunes)
#   player.sh PLAYER stop                   closes the player
# Needs USERPROFILE. Under Mono the watchers also need MONO_IOMAP=all and, for their
# FileSystemWatcher, MONO_MANAGED_WATCHER=1 and the link made below from the Windows-form folder.
set -eu
player=$1
folder="$USERPROFILE/AppData/Local/Lyrpack"

mkdir -p "$folder/players"
[ -e "$USERPROFILE\\AppData\\Local\\Lyrpack\\" ] || ln -s "$folder" "$USERPROFILE\\AppData\\Local\\Lyrpack\\"

# The id of the player process that this script started, when it still runs.
pidfile="$folder/players/$player.pid"
running() { [ -f "$pidfile" ] && kill -0 "$(cat "$pidfile")" 2> /dev/null; }

if [ "${2:-}" = stop ]; then
  if running; then kill "$(cat "$pidfile")" || true; fi
  for _ in 1 2 3 4 5 6 7 8 9 10; do running || break; sleep 0.2; done
  rm -f "$pidfile"
  exit 0
fi

# Written whole and then moved into place, so a watcher never reads a half-written file.
case "$player" in
  winamp|MediaMonkey) file=WinampPlugIn.dat format='artist:%s\ntitle:%s\nalbum:%s\n' ;;
  wmplayer) file=WindowsMediaPlayerPlugIn.dat format='Author:%s\nTitle:%s\nWM/Album:%s\n' ;;
  iTunes) file=iTunes.dat format='%s\n%s\n%s\n' ;;
  *) echo "unknown player: $player" >&2; exit 1 ;;
esac
printf "$format" "$2" "$3" "${4:-}" > "$folder/players/$file"
mv "$folder/players/$file" "$folder/$file"

if ! running; then
  cp "$(command -v sleep)" "$folder/players/$player"
  nohup "$folder/players/$player" infinity > /dev/null 2>&1 &
  echo $! > "$pidfile"
  # Returns once the process runs under the player's name, not while it is still the forked shell.
  for _ in $(seq 50); do [ "$(cat "/proc/$!/comm" 2> /dev/null)" = "$player" ] && break; sleep 0.1; done
fi
