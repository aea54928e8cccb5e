#!/usr/bin/env bash
# Tests of sNeoi2016, one a job: each starts sNeoi2016.exe as a user does (start.sh's setup: Xvfb,
# the run user, the stand-in of the MIS site), with a sample.xml of its own beside it, clicks with
# xdotool, and reads the stand-in's state, its stats bodies and Log_yy.MM.dd.txt.
# Run as root from the project's root: bash tests/run.sh
source "$(dirname "${BASH_SOURCE[0]}")/../start.sh" >/dev/null
set +e
state=$out/state.json
data=$out/tests && mkdir -p "$data"

window() { # the first window whose title holds $1, waited for up to $2 seconds
  local w i
  for i in $(seq "${2:-60}"); do
    for w in $(xdotool search --name . 2>/dev/null); do
      xdotool getwindowname "$w" 2>/dev/null | grep -qF -- "$1" && { echo "$w"; return 0; }
    done
    sleep 1
  done
  return 1
}
click() { xdotool mousemove --window "$1" 5 5 click 1; }
launch() { # starts the program with $1 as its sample.xml (none where empty) and waits for its window
  prepare_run "$1"
  (cd "$run" && runuser -u $runas -- env DISPLAY="$DISPLAY" mono sNeoi2016.exe > "$out/mono.log" 2>&1 &)
  main=$(window "sNeoi2016 - v.")
}
press() { # presses Start, ticking the delete box first where $1 is given
  [ -z "$1" ] || click "$(window "Να διαγραφούν")"
  click "$(xdotool search --name '^Start$' | head -1)"
}
answer() { window "$1" 150 > /dev/null && click "$(xdotool search --name '^OK$' | head -1)"; }
running() { pgrep -u $runas -f sNeoi2016.exe > /dev/null; }
log() { cat "$run"/Log_*.txt; }
sample_with() { sed -e 's:<mSpeed>500<:<mSpeed>100<:' "$@" "$sample"; }
same_rows() { # card0$2's rows of the XML file $1 stand, in order and in full, in the stand-in's card $3
  local want
  want=$(tr -d '\n' < "$1" | sed 's/>[[:space:]]*</></g' |
    grep -oP "(?<=<clAA63Step03Itm02Card0$2>).*?(?=</clAA63Step03Itm02Card0$2>)")
  [ -n "$want" ] && [ "$want" = "$(jq -r ".requests.$3[] | del(.id) | to_entries |
    map(\"<\(.key)>\(.value)</\(.key)>\") | join(\"\")" "$state")" ]
}

test_window() {
  launch "$sample" && xdotool getwindowname "$main" | grep -qx 'sNeoi2016 - v\.[0-9.]*'
}

test_settings_errors() {
  launch "" && press && answer "Προσοχή!" &&
    log | grep -q 'Δεν βρέθηκε το αρχείο sample.xml! H εφαρμογή θα τερματιστεί!' || return 1
  pkill -9 -u $runas
  head -n 8 "$sample" > "$data/malformed.xml"
  launch "$data/malformed.xml" && press && answer "Προσοχή!" && log | grep -q 'error in XML document'
}

test_modification() {
  sample_with -e 's:<MapCode>0512035<:<MapCode>a\\b`c${d}<:' > "$data/mod.xml"
  start_mis && launch "$data/mod.xml" && press && answer "Ενημέρωση" || return 1
  for c in 1 2 3 4; do same_rows "$data/mod.xml" $c mod.cards.step22_$((c - 1)) || return 1; done
  [ "$(jq -r '.requests.mod.cards.step22_0[1].MapCode' "$state")" = 'a\b`c${d}' ] &&
    [ "$(jq -r .requests.mod.plan "$state")" = "$(xml_value Comments3 "$data/mod.xml")" ] &&
    [ "$(jq -c .requests.mod.saves "$state")" = '["step22","plan"]' ] &&
    [ "$(jq -r '.stats | join("|")' "$state")" = "neoi2016$(xml_value mUserInfo "$data/mod.xml")" ] &&
    log | grep -q '2. \[Μελλοντική Κατάσταση Γ.Ε.\]' && log | grep -q 'Σηροτροφία' &&
    log | grep -q 'Logging property -> Comments3' && log | grep -q 'chromedriver Killed' &&
    sleep 2 && running
}

test_delete() {
  sample_with > "$data/first.xml"
  sample_with -e 's/05120/07770/g' -e '/<card04>/,/<\/card04>/d' > "$data/second.xml"
  start_mis && launch "$data/first.xml" && press && answer "Ενημέρωση" || return 1
  pkill -9 -u $runas
  launch "$data/second.xml" && press tick && answer "Ενημέρωση" || return 1
  for c in 1 2 3; do same_rows "$data/second.xml" $c mod.cards.step22_$((c - 1)) || return 1; done
  [ "$(jq '[.requests.mod.cards[][] | .id | tonumber] | min' "$state")" -gt 8 ] &&
    [ "$(jq '.requests.mod.cards.step22_3 | length' "$state")" = 0 ] &&
    [ "$(log | grep -c 'Διαγραφή Εγγραφής')" = 8 ]
}

test_control() {
  sample_with -e 's:<mEtimaElegxou>false<:<mEtimaElegxou>true<:' > "$data/ctl.xml"
  start_mis && launch "$data/ctl.xml" && press && answer "Ενημέρωση" &&
    same_rows "$data/ctl.xml" 1 ctl.cards.step23_0 &&
    [ "$(jq '[.requests.mod.cards[][]] | length' "$state")" = 0 ] &&
    log | grep -q 'ΙI-3 ΓΕΩΡΓΙΚΗ ΕΚΜΕΤΑΛΛΕΥΣΗ ΚΑΤΑ ΤΗΝ ΟΛΟΚΛΗΡΩΣΗ'
}

test_row_error() { # a row the site cannot take (the animal card lacks FarmCode) stops the run: nothing saved, no closing message
  local pages=$out/mis/pages ok=1
  sed -i "s/'AA', 'FarmCode', 'Location', 'GenCode'/'AA', 'Location', 'GenCode'/" "$pages/editor.html"
  sample_with > "$data/row.xml"
  if start_mis && launch "$data/row.xml" && press; then
    for i in $(seq 60); do log 2>/dev/null | grep -q 'javascript error' && break; sleep 1; done
    sleep 5
    log | grep -q 'javascript error' && ! log | grep -q 'ΒΑΣΙΚΑ ΣΤΟΙΧΕΙΑ' && ! window "Ενημέρωση" 1 > /dev/null &&
      [ "$(jq -c .requests.mod.saves "$state")" = '[]' ] && ok=0
  fi
  cp "$root/stubs/mis/pages/editor.html" "$pages/editor.html"
  return $ok
}

test_close_on_complete() {
  sample_with -e 's:<mCloseOnComplete>false<:<mCloseOnComplete>true<:' -e '/<Step03>/,/<\/Step04>/d' > "$data/close.xml"
  launch "$data/close.xml" && press && answer "Ενημέρωση" || return 1
  for i in $(seq 20); do running || return 0; sleep 0.5; done
  return 1
}

passed=0 failed=0
for t in test_window test_settings_errors test_modification test_delete test_control test_row_error test_close_on_complete; do
  if $t; then passed=$((passed + 1)); echo "ok $t"; else failed=$((failed + 1)); echo "FAILED $t"; log 2>/dev/null | tail -n 5; fi
  pkill -9 -u $runas; sleep 1
done
echo "$passed passed, $failed failed"
[ $failed = 0 ]
