-- The agent's local database (INTELREMOTEMON.DB), in its plainest working form.
CREATE TABLE options (name TEXT PRIMARY KEY, value TEXT);
CREATE TABLE events_i (id INTEGER PRIMARY KEY AUTOINCREMENT, product_id TEXT, event_id TEXT, component_id TEXT, message TEXT, timestamp TEXT DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE events_b (product_id TEXT, event_id TEXT, component_id TEXT, count INTEGER, timestamp TEXT DEFAULT CURRENT_TIMESTAMP);
INSERT INTO options (name, value) VALUES ('dbversion', '1');
INSERT INTO options (name, value) VALUES ('userid', '{00000000-0000-0000-0000-000000000001}');
