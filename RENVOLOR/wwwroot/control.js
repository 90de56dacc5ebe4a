// The host's control page and console: the launcher's control routes (/api/control/*), with the host token as
// the cookie that /control sets or, in the console the admin panel frames, as the header from the #host= fragment.
const hostToken = new URLSearchParams(location.hash.slice(1)).get('host');

async function call(method, path, body) {
  const headers = { 'Content-Type': 'application/json' };
  if (hostToken) headers['X-RENVOLOR-Host-Token'] = hostToken;
  try {
    const response = await fetch(path, { method, headers, cache: 'no-store', credentials: 'same-origin',
      body: body === undefined ? undefined : JSON.stringify(body) });
    const text = await response.text();
    let data = text;
    try { data = JSON.parse(text); } catch (e) { }
    return { ok: response.ok, status: response.status, data };
  } catch (e) {
    return { ok: false, status: 0, data: 'RENVOLOR did not answer.' };
  }
}

function show(id, answer) {
  const data = answer.data;
  document.getElementById(id).textContent = (answer.ok ? '' : 'HTTP ' + answer.status + ': ')
    + (typeof data === 'string' ? data : JSON.stringify(data, null, 1));
}

async function refreshState() {
  const progress = await call('GET', '/starting/progress');
  const health = await call('GET', '/health');
  const p = progress.data || {};
  document.getElementById('state').textContent = health.ok || health.status === 503
    ? (health.data.status + ' · ' + p.percent + '% · ' + p.text + (p.error ? '\n' + p.error + ' (see ' + p.logHint + ')' : ''))
    : 'RENVOLOR did not answer.';
}

const actions = {
  start: () => call('POST', '/api/control/start'),
  backup: () => call('POST', '/api/control/backup'),
  restore: () => call('POST', '/api/control/restore', { zipPath: document.getElementById('backup').value }),
  seasons: () => call('POST', '/api/control/seasons/sync'),
  update: () => call('GET', '/api/control/update?check=1'),
  install: () => call('POST', '/api/control/update'),
  shutdown: () => confirm('Stop RENVOLOR?') ? call('POST', '/api/control/shutdown') : null,
};

for (const button of document.querySelectorAll('button[data-action]')) {
  button.addEventListener('click', async () => {
    document.getElementById('result').textContent = '…';
    const answer = await actions[button.dataset.action]();
    if (answer) show('result', answer);
    refreshState();
  });
}

refreshState();
setInterval(refreshState, 3000);
